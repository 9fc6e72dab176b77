/*
 * Extends PictureBox so the application can choose the GDI+ interpolation used when the image is
 * scaled. Setting Interpolation stores the mode and invalidates the control. OnPaint then applies
 * the stored mode to the Graphics before the base class draws the image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// 補間方法をアプリ側から指定できるように拡張したPictureBox
/// 補間方法はプロパティから直に変更できる
/// NearestNeighborとDefaultを指定したとき効果がある
/// HighQualityBicubic、Bicubic、HighQualityBilineaer、Bilinearのときは、拡大縮小時にボケ方(滑らかさ?)が変わる
/// </summary>
namespace RetroAction.Windows
{
    class InterpolatedPictureBox : System.Windows.Forms.PictureBox
    {

        private InterpolationMode interpolation;

        [DefaultValue(typeof(InterpolationMode), "NearestNeighbor")]
        [Description("The interpolation used to render the image.")]
        public InterpolationMode Interpolation
        {
            get { return this.interpolation; }
            set
            {
                // The setter throws before storing, so OnPaint never passes Invalid to Graphics.
                if (value == InterpolationMode.Invalid)
                    throw new ArgumentException("\"Invalid\" is not a valid value.");

                this.interpolation = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.InterpolationMode = this.interpolation;
            // Half shifts sampling by half a pixel, so enlarged pixels line up with the control's
            // edges and the outer row and column are not cut in half.
            pe.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            base.OnPaint(pe);
        }

    }
}
