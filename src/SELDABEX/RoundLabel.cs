/*
 * A Label that clips itself to a rounded rectangle and draws a thin rounded border in BorderColor.
 * Every paint rebuilds the control's Region from the current size and Radian, then strokes a
 * rounded path one pixel smaller inside it. Setting either property invalidates the control, so
 * the new value takes effect on the next paint. The constructor registers the label with the
 * supplied container before initializing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using StringResources;

namespace SELDABEX
{
    public class RoundLabel : Label
    {
        private Color borderColor = Color.FromArgb(240, 240, 240);
        /// <summary>
        /// Used as the side of each corner arc's bounding square, so it acts as a diameter: 10
        /// gives corners that curve over 5 pixels.
        /// </summary>
        private int radian = 10;
        private IContainer components = null;

        public RoundLabel(IContainer container)
        {
            // The label is added to the container before initialization, so the container owns it
            // and disposes it with its other components.
            container.Add(this);
            InitializeComponent();
        }

        [Description("边框颜色"), DefaultValue(typeof(Color), "240, 240, 240")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                // Invalidate schedules a repaint, and OnPaint applies the new color there.
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "10"), Description("圆角弧度大小")]
        public int Radian
        {
            get
            {
                return radian;
            }
            set
            {
                radian = value;
                // The repaint rebuilds both the clipping Region and the border with the new
                // radius.
                this.Invalidate();
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Builds a path over the full control bounds and makes it the control's Region. The old
        /// Region is disposed only after the new one is assigned, so the control never holds a
        /// disposed Region.
        /// </summary>
        public void SetWindowRegion()
        {
            GraphicsPath mypath;
            Rectangle myarc = new Rectangle(0, 0, this.Width, this.Height);
            using (mypath = DrawRoundRect(myarc, this.radian))
            {
                Region oldRegion = this.Region;
                this.Region = new Region(mypath);
                oldRegion?.Dispose();
            }
        }

        /// <summary>
        /// Traces the corners clockwise from top-left by moving one arc square from corner to
        /// corner. AddArc joins consecutive arcs with straight edges. Unlike GetRoundRectPath, it
        /// has no separate case for a zero radius.
        /// </summary>
        private GraphicsPath DrawRoundRect(Rectangle rect, int radius)
        {
            int diameter;        // 直径
            Rectangle arc;// 圆角矩形的一个角相关的圆弧所在的矩形
            GraphicsPath path, resultPath;
            diameter = radius;
            arc = new Rectangle(rect.Location, new Size(diameter, diameter));
            path = new GraphicsPath();
            // 左上角
            path.AddArc(arc, 180, 90);
            arc.X = rect.Right - diameter;
            // 右上角
            path.AddArc(arc, 270, 90);
            arc.Y = rect.Bottom - diameter;
            // 右下角
            path.AddArc(arc, 0, 90);
            arc.X = rect.Left;
            // 左下角
            path.AddArc(arc, 90, 90);
            path.CloseFigure();
            resultPath = path;
            return resultPath;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = default;
            base.OnPaint(e);
            // Any exception from setting the region or drawing is caught and ignored, so painting
            // still completes.
            try
            {
                SetWindowRegion();
                rect = this.DisplayRectangle;
                // Shrinking by one keeps the right and bottom strokes inside the control: a 100x30
                // label gets a path from 0 to 99 and 0 to 29.
                rect.Width -= 1;
                rect.Height -= 1;

                using (Pen pen = new Pen(borderColor))
                using (GraphicsPath path = GetRoundRectPath(rect, this.radian, false))
                {
                    e.Graphics.DrawPath(pen, path);
                }
            }
            catch
            {
            }
        }

        GraphicsPath GetRoundRectPath(Rectangle rect, int radius, bool IsRight)
        {
            // A radius of zero or less falls back to a plain rectangle instead of building arcs
            // from empty squares.
            bool zeroRadius = radius <= 0;
            GraphicsPath pRet, pathTemp;
            pathTemp = new GraphicsPath();
            if (zeroRadius)
            {
                pathTemp.AddRectangle(rect);
            }
            else
            {
                // 左上角
                pathTemp.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                // 右上角
                pathTemp.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
                // 右下角
                pathTemp.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
                // 左下角
                pathTemp.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            }
            pathTemp.CloseFigure();
            pRet = pathTemp;
            return pRet;
        }

        /// <summary>
        /// Draws the same border onto any Graphics, using the same one-pixel shrink as OnPaint.
        /// </summary>
        private void DrawRoundRect(Graphics graphics, Rectangle rect, int radius)
        {
            rect.Width -= 1;
            rect.Height -= 1;
            using (GraphicsPath roundRectPath = GetRoundRectPath(rect, radius, false))
            using (Pen borderPen = new Pen(BorderColor))
            {
                graphics.DrawPath(borderPen, roundRectPath);
            }
        }

        protected override void Dispose(bool disposing)
        {
            bool hasComponents;
            // The component container is disposed only on explicit disposal, not when called from
            // the finalizer.
            if (disposing)
            {
                hasComponents = components != null;
            }
            else
            {
                hasComponents = false;
            }
            if (hasComponents)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the component container, sets a default client size and loads the label text
        /// from the string resources.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ClientSize = new Size(800, 450);
            this.Text = ResourceStrings.GetString(8018);
        }
    }
}
