/*
 * Renders one of three shapes into a PNG byte array, using the form only for its client size (450
 * by 362 as set in InitializeComponent). Render calls DrawToBitmap, which makes a bitmap of the
 * client size and picks a drawing method from MyShape. Each drawing method clears to white first,
 * then draws. The pen is created at the end of InitializeComponent and disposed in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ASPRenderingService
{
    public class Canvas : Form
    {
        public enum Shapes { Triangle, Rectangle, Ellipse };

        /// <summary>
        /// Chooses which drawing method DrawToBitmap runs; Ellipse unless MyShape is set first.
        /// </summary>
        private Shapes myShape = Shapes.Ellipse;
        /// <summary>
        /// Red, three pixels wide; only the rectangle and triangle outlines use it.
        /// </summary>
        private Pen myPen;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Canvas()
        {
            InitializeComponent();
        }

        public Shapes MyShape
        {
            get
            {
                return myShape;
            }

            set
            {
                myShape = value;
            }
        }

        private void DrawRectangle(Graphics g)
        {
            g.Clear(Color.White);
            g.DrawRectangle(myPen, new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height));
        }
        private void DrawTriangle(Graphics g)
        {
            g.Clear(Color.White);
            // Vertices are bottom-left, bottom-right and top-centre; Width / 2 is integer
            // division, so 450 gives an apex at x 225.
            g.DrawPolygon(myPen, new PointF[] { new PointF(0, this.ClientSize.Height), new PointF(this.ClientSize.Width, this.ClientSize.Height), new PointF(this.ClientSize.Width / 2, 0) });
        }
        private void DrawEllipse(Graphics g)
        {
            g.Clear(Color.White);
            // Filled with the stock red brush rather than myPen, inscribed in the whole client
            // area.
            g.FillEllipse(Brushes.Red, 0, 0, this.ClientSize.Width, this.ClientSize.Height);
        }

        public Bitmap DrawToBitmap()
        {
            // The caller owns the returned bitmap; Render disposes it.
            Bitmap bmp = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                // With no default branch, a value outside the three cases leaves the bitmap
                // undrawn and uncleared.
                switch (myShape)
                {
                    case Shapes.Ellipse: DrawEllipse(g);
                        break;
                    case Shapes.Rectangle: DrawRectangle(g);
                        break;
                    case Shapes.Triangle: DrawTriangle(g);
                        break;
                }
            }

            return bmp;
        }

        public Byte[] Render()
        {
            using (Bitmap bmp = this.DrawToBitmap())
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Encodes as PNG into memory so the bytes can be copied out below.
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                    //allocate the byte array for return           
                    Byte[] encodedImage = new Byte[ms.Length];

                    //reset the memory stream position to begin copy out of the bytes.                      
                    ms.Seek(0, SeekOrigin.Begin);

                    //read the data into the return byte array

                    ms.Read(encodedImage, 0, encodedImage.Length);

                    return encodedImage;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs separately from the components check because myPen is not held in components.
            if (disposing)
            {
                myPen.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 362);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
            myPen = new Pen(Brushes.Red, 3);
        }
        #endregion
    }
}
