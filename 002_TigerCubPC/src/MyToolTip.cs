/*
 * An owner-drawn tooltip that uses its own Font. On Popup it measures the control's tooltip text
 * in that font and sizes the tip to fit. On Draw it paints the background, border and text in the
 * same font with the tooltip's colours. Balloon style is rejected by throwing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace TigerCubPC
{
    class MyToolTip : ToolTip
    {

        Font font;
        public Font Font {
            get { return font; }
            set { font = value; }
        }

        public MyToolTip()
        {
            this.OwnerDraw = true;
            this.Draw += new DrawToolTipEventHandler(this.OnDraw);
            this.Popup += new PopupEventHandler(this.OnPopup);

        }

        /// <summary>
        /// The tooltip is added to the container, so it is disposed along with a form's
        /// components.
        /// </summary>
        public MyToolTip(System.ComponentModel.IContainer Cont)
        {
            Cont.Add(this);
            this.OwnerDraw = true;
            this.Draw += new DrawToolTipEventHandler(this.OnDraw);
            this.Popup += new PopupEventHandler(this.OnPopup);

        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {

            // The incoming args are rebuilt because DrawToolTipEventArgs takes its font at
            // construction. This copy carries the Font property, so the text renders in the font
            // OnPopup measured.
            DrawToolTipEventArgs args = new DrawToolTipEventArgs(e.Graphics, e.AssociatedWindow,e.AssociatedControl, e.Bounds, e.ToolTipText, this.BackColor, this.ForeColor, this.Font);
            args.DrawBackground();
            args.DrawBorder();
            args.DrawText(TextFormatFlags.TextBoxControl);
                
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            if (this.IsBalloon)
            {
                throw new System.Exception("The class MyTooltip does not support balloon tooltips.");
            }

            Graphics g = e.AssociatedControl.CreateGraphics();
            // Measuring with the same Font that OnDraw uses keeps the box and text sizes in step.
            // Convert.ToInt32 rounds each dimension to whole pixels.
            SizeF sizeF = g.MeasureString(GetToolTip(e.AssociatedControl), this.Font);//获取tooltip width height
            e.ToolTipSize = new System.Drawing.Size(Convert.ToInt32(sizeF.Width), Convert.ToInt32(sizeF.Height));//设置tooltip width height
            g.Dispose();
        
        }


    }
}
