/*
 * Button that is not a control but is painted onto a Graphics by its owner. Draw fills the
 * background and a one-pixel bevel whose light and dark edges swap when the button is pressed. It
 * then draws centred text and the image over the same rectangle. SizeButton gives the size the
 * content needs. Invisible buttons draw nothing and measure as zero.
 */
using System;
using System.Drawing;

namespace GridExtensions
{
    public class GridButton
    {
        public Rectangle ClientRectangle { get; set; }
        public bool Pressed { get; set; }
        public string Text { get; set; }
        public Bitmap Image { get; set; }
        public string ID { get; set; }
        public bool Enabled { get; set; }

        public Font Font { get; set; }
        public Color BackColor { get; set; }
        public Color TextColor { get; set; }
        public Color DisabledTextColor { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Enabled is not set here, so a new button starts disabled until its owner enables it.
        /// </summary>
        public GridButton()
        {
            BackColor = Color.LightGray;
            TextColor = Color.Black;
            DisabledTextColor = Color.DarkGray;
            Visible = true;
        }

        /// <summary>
        /// draw the button
        /// </summary>
        public void Draw(Graphics g)
        {
            if (!Visible)
                return;

            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);
            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Center; fmt.LineAlignment = StringAlignment.Center;
            fmt.Trimming = StringTrimming.None; fmt.FormatFlags = StringFormatFlags.NoWrap;

            Rectangle r = ClientRectangle;
            // Pressed puts the dark lines at top and left and the light ones at right and bottom,
            // so the button looks sunken; the content then shifts by one pixel to the right and
            // down.
            if (Pressed)
            {
                g.DrawLine(Pens.Black, r.X, r.Y, r.X + r.Width, r.Y);
                g.DrawLine(Pens.Black, r.X, r.Y + r.Height, r.X, r.Y);
                g.DrawLine(Pens.White, r.X + r.Width, r.Y, r.X + r.Width, r.Y + r.Height); ;
                g.DrawLine(Pens.White, r.X, r.Y + r.Height, r.X + r.Width, r.Y + r.Height);
                r.X += 1; r.Y += 1;
            }
            else
            {
                g.DrawLine(Pens.White, r.X, r.Y, r.X + r.Width, r.Y);
                g.DrawLine(Pens.White, r.X, r.Y + r.Height, r.X, r.Y);
                g.DrawLine(Pens.Black, r.X + r.Width, r.Y, r.X + r.Width, r.Y + r.Height); ;
                g.DrawLine(Pens.Black, r.X, r.Y + r.Height, r.X + r.Width, r.Y + r.Height);
            }

            // Text and image are not exclusive; when both are set, the image is drawn over the
            // text in the same rectangle.
            if (!String.IsNullOrEmpty(Text))
            {
                if (Enabled)
                    using (Brush text = new SolidBrush(TextColor))
                        g.DrawString(Text, Font, text, r, fmt);
                else
                    using (Brush text = new SolidBrush(DisabledTextColor))
                        g.DrawString(Text, Font, text, r, fmt);
            }
            fmt.Dispose();


            // The image is stretched to fill the button rectangle.
            if (Image != null)
                if (Enabled)
                    g.DrawImage(Image, r);
                else
                {
                    g.DrawImage(Image, r);
                    // Alpha 150 out of 255 lays a semi-transparent grey wash over the image to
                    // show that it is disabled.
                    Brush b = new SolidBrush(Color.FromArgb(150, Color.LightGray));
                    g.FillRectangle(b, r);
                    b.Dispose();
                }
        }

        /// <summary>
        /// This method computes the size of the button based on its contents
        /// </summary>
        public SizeF SizeButton(Graphics g)
        {
            if (!Visible)
                return new SizeF();

            // Text takes priority over the image for sizing, with a space on each side for
            // padding; an image-only button measures at the bitmap's own pixel size.
            if (!String.IsNullOrEmpty(Text))
                return g.MeasureString(" " + Text + " ", Font);
            else if (Image != null)
                return new SizeF(Image.Width, Image.Height);

            return new SizeF();
        }

    }
}
