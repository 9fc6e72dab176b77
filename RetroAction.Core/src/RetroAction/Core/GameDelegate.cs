/*
 * Static entry points for the hosting app. LoadGame sets up the CocosSharp view and starts the
 * first scene, setLocale passes a locale string on to MainControl, and ShowAd raises the AdShowing
 * callback that a host can assign.
 */
using System;
using System.Collections.Generic;
using CocosSharp;
using RetroAction.Core;

namespace RetroAction.Core
{
    public class GameDelegate
    {
		public delegate void AdShowingDelegate();
        public static AdShowingDelegate AdShowing;

        public static void LoadGame(object sender, EventArgs e)
        {
            // A sender that is not a CCGameView is ignored, so the view is left unconfigured.
            var gameView = sender as CCGameView;
            if(gameView != null)
            {
                gameView.DesignResolution = new CCSizeI(MainControl.SCREEN_WIDTH, MainControl.SCREEN_HEIGHT);
                gameView.ResolutionPolicy = CCViewResolutionPolicy.FixedHeight;
                gameView.ContentManager.SearchPaths = new List<string> { "Images", "Sounds","Fonts" };

                var scene = new CCScene(gameView);
                scene.AddLayer(new RetroAction.Core.Layers.MainLayer());
                gameView.RunWithScene(scene);
            }
        }

        public static void setLocale(String st)
        {
            RetroAction.Core.MainControl.setLocale(st);
        }

		public static void ShowAd()
        {
            // When no handler is assigned, the call does nothing.
            if(AdShowing != null) AdShowing();
        }
    }
}
