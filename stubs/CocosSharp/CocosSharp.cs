// Stand-in for the CocosSharp engine and renderer, which no registry here serves.
// It renders and plays nothing. It keeps what the game hands it: node positions and sizes
// (a sprite's size is read from its PNG header), scheduled callbacks, touch listeners and the music
// it plays, so that a host can step frames and pass touches on
// (CCGameView.Step, TouchesBegan, TouchesMoved and TouchesEnded).
using System;
using System.Collections.Generic;
using System.IO;

namespace CocosSharp
{
    public struct CCPoint
    {
        public float X;
        public float Y;

        public CCPoint(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct CCSize
    {
        public float Width;
        public float Height;

        public CCSize(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct CCSizeI
    {
        public int Width;
        public int Height;

        public CCSizeI(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct CCRect
    {
        public CCPoint Origin;
        public CCSize Size;

        public CCRect(float x, float y, float width, float height)
        {
            Origin = new CCPoint(x, y);
            Size = new CCSize(width, height);
        }

        public bool ContainsPoint(CCPoint point)
        {
            return point.X >= Origin.X && point.X <= Origin.X + Size.Width
                && point.Y >= Origin.Y && point.Y <= Origin.Y + Size.Height;
        }
    }

    public struct CCColor3B
    {
        public byte R, G, B;

        public CCColor3B(byte red, byte green, byte blue)
        {
            R = red;
            G = green;
            B = blue;
        }
    }

    public struct CCColor4B
    {
        public byte R, G, B, A;

        public static readonly CCColor4B Transparent = new CCColor4B(0, 0, 0, 0);

        public CCColor4B(byte red, byte green, byte blue, byte alpha)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }
    }

    public struct CCAffineTransform
    {
    }

    public enum CCViewResolutionPolicy { FixedHeight }
    public enum CCSurfaceFormat { Color }
    public enum CCDepthFormat { None }
    public enum CCRenderTargetUsage { DiscardContents }
    public enum CCLineCap { Butt }

    public class CCEvent
    {
    }

    public class CCTouch
    {
        public int Id { get; private set; }
        public CCPoint Location { get; private set; }

        public CCTouch(int id, float x, float y)
        {
            Id = id;
            Location = new CCPoint(x, y);
        }
    }

    public class CCEventListener
    {
        public bool IsEnabled { get; set; }
    }

    public class CCEventListenerTouchAllAtOnce : CCEventListener
    {
        public Action<List<CCTouch>, CCEvent> OnTouchesBegan { get; set; }
        public Action<List<CCTouch>, CCEvent> OnTouchesMoved { get; set; }
        public Action<List<CCTouch>, CCEvent> OnTouchesCancelled { get; set; }
        public Action<List<CCTouch>, CCEvent> OnTouchesEnded { get; set; }
    }

    public class CCNode
    {
        private class Scheduled
        {
            public Action<float> callback;
            public float delay;
            public bool once;
        }

        private readonly List<Scheduled> scheduled = new List<Scheduled>();
        internal readonly List<CCNode> children = new List<CCNode>();
        internal readonly List<CCEventListener> listeners = new List<CCEventListener>();

        public CCPoint Position { get; set; }
        public CCPoint AnchorPoint { get; set; }
        public CCSize ContentSize { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public byte Opacity { get; set; }
        public bool IgnoreAnchorPointForPosition { get; set; }

        public CCNode()
        {
            ScaleX = 1;
            ScaleY = 1;
            Opacity = 255;
        }

        public CCRect BoundingBox
        {
            get
            {
                float x = IgnoreAnchorPointForPosition ? Position.X : Position.X - ContentSize.Width * AnchorPoint.X;
                float y = IgnoreAnchorPointForPosition ? Position.Y : Position.Y - ContentSize.Height * AnchorPoint.Y;
                return new CCRect(x, y, ContentSize.Width, ContentSize.Height);
            }
        }

        /// <summary>
        /// zOrder is ignored and children stay in insertion order, whereas CocosSharp orders
        /// children by z-order when drawing.
        /// </summary>
        public void AddChild(CCNode child, int zOrder = 0)
        {
            children.Add(child);
        }

        /// <summary>
        /// Only appends to target's list, which CCGameView reads; CocosSharp registers the listener
        /// with its event dispatcher.
        /// </summary>
        public void AddEventListener(CCEventListener listener, CCNode target)
        {
            target.listeners.Add(listener);
        }

        public void Schedule(Action<float> selector)
        {
            scheduled.Add(new Scheduled { callback = selector });
        }

        public void ScheduleOnce(Action<float> selector, float delay)
        {
            scheduled.Add(new Scheduled { callback = selector, delay = delay, once = true });
        }

        protected internal virtual void AddedToScene()
        {
        }

        public void Visit()
        {
            CCAffineTransform transform = new CCAffineTransform();
            VisitRenderer(ref transform);
        }

        protected internal virtual void VisitRenderer(ref CCAffineTransform worldTransform)
        {
            foreach (CCNode child in children.ToArray())
            {
                child.Visit();
            }
        }

        // runs the callbacks that are due after dt seconds, here and below
        internal void StepScheduled(float dt)
        {
            foreach (Scheduled s in scheduled.ToArray())
            {
                s.delay -= dt;
                if (s.delay <= 0)
                {
                    if (s.once)
                    {
                        scheduled.Remove(s);
                    }
                    s.callback(dt);
                }
            }
            foreach (CCNode child in children.ToArray())
            {
                child.StepScheduled(dt);
            }
        }

        internal IEnumerable<CCEventListener> AllListeners()
        {
            foreach (CCEventListener listener in listeners)
            {
                yield return listener;
            }
            foreach (CCNode child in children.ToArray())
            {
                foreach (CCEventListener listener in child.AllListeners())
                {
                    yield return listener;
                }
            }
        }
    }

    public class CCLayer : CCNode
    {
    }

    public class CCScene : CCNode
    {
        public CCScene(CCGameView gameView)
        {
        }

        public void AddLayer(CCLayer layer)
        {
            AddChild(layer);
            layer.AddedToScene();
        }
    }

    public class CCSprite : CCNode
    {
        public bool IsAntialiased { get; set; }
        public CCRect TextureRectInPixels { get; set; }

        internal CCSprite(CCSize size)
        {
            AnchorPoint = new CCPoint(0.5f, 0.5f);
            ContentSize = size;
        }

        /// <summary>Reads the size of the PNG file at path, taken from the program's folder.</summary>
        public CCSprite(string path) : this(new CCSize())
        {
            // Reads only the width and height from the PNG header, big-endian at bytes 16 and 20,
            // of a file under the program's folder; CocosSharp loads the image as a texture.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'));
            byte[] header = new byte[24];
            using (FileStream st = File.OpenRead(file))
            {
                st.Read(header, 0, header.Length);
            }
            ContentSize = new CCSize(BigEndian(header, 16), BigEndian(header, 20));
            TextureRectInPixels = new CCRect(0, 0, ContentSize.Width, ContentSize.Height);
        }

        private static int BigEndian(byte[] b, int i)
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }
    }

    public class CCRenderTexture
    {
        public CCSprite Sprite { get; private set; }

        public CCRenderTexture(CCSize contentSize, CCSize textureSizeInPixels, CCSurfaceFormat colorFormat,
            CCDepthFormat depthFormat, CCRenderTargetUsage usage)
        {
            Sprite = new CCSprite(contentSize);
        }

        /// <summary>
        /// Does nothing here; in CocosSharp, Begin sends all following drawing into the texture
        /// until End.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class CCDrawNode : CCNode
    {
        /// <summary>
        /// Records nothing, whereas CocosSharp's CCDrawNode keeps the shape and draws it on each
        /// visit.
        /// </summary>
        public void DrawLine(CCPoint from, CCPoint to, float lineWidth, CCColor4B color, CCLineCap lineCap)
        {
        }

        public void DrawRect(CCRect rect, CCColor4B fillColor)
        {
        }

        public void DrawRect(CCRect rect, CCColor4B fillColor, float borderWidth, CCColor4B borderColor)
        {
        }

        public void Clear()
        {
        }
    }

    public class CCLabel : CCNode
    {
        public string Text { get; set; }
        public float SystemFontSize { get; set; }
        public CCColor3B Color { get; set; }
        public CCSize Dimensions { get; set; }
        public bool IsAntialiased { get; set; }

        /// <summary>
        /// fontName is ignored and nothing is rendered; CocosSharp draws the text with that font.
        /// </summary>
        public CCLabel(string str, string fontName, float fontSize)
        {
            Text = str;
            SystemFontSize = fontSize;
        }
    }

    public class CCContentManager
    {
        public List<string> SearchPaths { get; set; }
    }

    public class CCGameView
    {
        public CCSizeI DesignResolution { get; set; }
        public CCViewResolutionPolicy ResolutionPolicy { get; set; }
        public CCContentManager ContentManager { get; private set; }
        public CCScene RunningScene { get; private set; }

        public CCGameView()
        {
            ContentManager = new CCContentManager();
        }

        public void RunWithScene(CCScene scene)
        {
            RunningScene = scene;
        }

        private readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>One frame of the engine's loop, dt seconds after the last: the due callbacks, then the scene is visited.</summary>
        public void Step(float dt)
        {
            while (clock.Elapsed.TotalSeconds < dt)
            {
                System.Threading.Thread.Sleep(1);
            }
            clock.Restart();
            RunningScene.StepScheduled(dt);
            RunningScene.Visit();
        }

        public void TouchesBegan(List<CCTouch> touches)
        {
            foreach (CCEventListenerTouchAllAtOnce l in TouchListeners()) l.OnTouchesBegan(touches, new CCEvent());
        }

        public void TouchesMoved(List<CCTouch> touches)
        {
            foreach (CCEventListenerTouchAllAtOnce l in TouchListeners()) l.OnTouchesMoved(touches, new CCEvent());
        }

        public void TouchesEnded(List<CCTouch> touches)
        {
            foreach (CCEventListenerTouchAllAtOnce l in TouchListeners()) l.OnTouchesEnded(touches, new CCEvent());
        }

        private List<CCEventListenerTouchAllAtOnce> TouchListeners()
        {
            List<CCEventListenerTouchAllAtOnce> found = new List<CCEventListenerTouchAllAtOnce>();
            foreach (CCEventListener l in RunningScene.AllListeners())
            {
                if (l.IsEnabled && l is CCEventListenerTouchAllAtOnce) found.Add((CCEventListenerTouchAllAtOnce)l);
            }
            return found;
        }
    }

    public class CCAudioEngine : IDisposable
    {
        // the background music playing (a file of the program's folder) and whether it is paused
        private string music;
        private bool musicPaused;

        public void PreloadEffect(string path)
        {
        }

        public void PreloadBackgroundMusic(string path)
        {
        }

        public void PlayBackgroundMusic(string path, bool loop)
        {
            // Only remembers the path if the file exists, whereas CocosSharp plays the music.
            music = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'))) ? path : null;
            musicPaused = false;
        }

        public void StopBackgroundMusic(bool releaseData)
        {
            music = null;
        }

        public void PauseBackgroundMusic()
        {
            musicPaused = true;
        }

        public void ResumeBackgroundMusic()
        {
            musicPaused = false;
        }

        /// <summary>
        /// Plays nothing and returns 0, whereas CocosSharp plays the effect.
        /// </summary>
        public int PlayEffect(string path, bool loop)
        {
            return 0;
        }

        public void PauseAllEffects()
        {
        }

        public void ResumeAllEffects()
        {
        }

        public void End()
        {
        }

        public void Dispose()
        {
        }
    }
}
