/*
 * Runs end-to-end tests against a live copy of the site. The Site fixture launches start.sh, polls
 * the root URL until it answers, and kills the process afterwards; xUnit shares one instance
 * across RenderingTests, so the server starts once per class. Each test downloads a rendered image
 * and compares chosen pixels with red or white, placing them by the last column and row so they
 * hold at any image size.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace ASPRenderingService.Tests
{
    /// <summary>
    /// Starts the site with start.sh, as a user does, and stops it after the tests.
    /// </summary>
    public class Site : IDisposable
    {
        private readonly Process start = Process.Start("bash",
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../start.sh"));

        public const string Url = "http://127.0.0.1:8080/";

        public Site()
        {
            // Retries once a second; the filter catches WebException only while i < 180, so about
            // three minutes of failures let it escape and the fixture fails.
            for (int i = 0; ; i++)
            {
                try { new WebClient().DownloadData(Url); return; }
                catch (WebException) when (i < 180) { Thread.Sleep(1000); }
            }
        }

        public void Dispose()
        {
            // kill sends its default signal to the bash process by id; then waiting on bash itself
            // ensures it has exited.
            Process.Start("kill", start.Id.ToString()).WaitForExit();
            start.WaitForExit();
        }
    }

    public class RenderingTests : IClassFixture<Site>
    {
        /// <summary>
        /// Checks the pixels of the shape that the query asks for; the points are made from the last column and row.
        /// </summary>
        private static void AssertPixels(string query, Func<int, int, Point[]> red, Func<int, int, Point[]> white)
        {
            using (Bitmap bmp = new Bitmap(new MemoryStream(new WebClient().DownloadData(Site.Url + query))))
            {
                void Check(Color color, Func<int, int, Point[]> points)
                {
                    // For a 200x100 image r=199 and b=99, so the middle point is (99, 49).
                    foreach (Point p in points(bmp.Width - 1, bmp.Height - 1))
                    {
                        // ARGB integers are compared because Color equality also compares names,
                        // so Color.Red would not equal a pixel read back.
                        Assert.True(bmp.GetPixel(p.X, p.Y).ToArgb() == color.ToArgb(), query + " not " + color.Name + " at " + p);
                    }
                }
                Check(Color.Red, red);
                Check(Color.White, white);
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("?shape=")]
        [InlineData("?shape=hexagon")]
        public void EllipseFillsTheImageByDefault(string query)
        {
            // Red in the middle and at the middle of each edge; white in the corners and a quarter along each edge.
            AssertPixels(query,
                (r, b) => new[] { new Point(r / 2, b / 2), new Point(r / 2, 0), new Point(r / 2, b), new Point(0, b / 2), new Point(r, b / 2) },
                (r, b) => new[] { new Point(0, 0), new Point(r, 0), new Point(0, b), new Point(r, b),
                    new Point(r / 4, 0), new Point(r / 4, b), new Point(0, b / 4), new Point(r, b / 4) });
        }

        [Fact]
        public void TriangleHasItsApexAtTheTopMiddleAndItsBaseOnTheBottomRow()
        {
            // The mixed-case value expects shape names to match without regard to case.
            AssertPixels("?shape=TriAngle", (r, b) => new[] { new Point(r / 2, 0), new Point(r / 2, b) },
                (r, b) => new[] { new Point(r / 2, b / 2) });
        }

        [Fact]
        public void RectangleOutlinesAllFourEdges()
        {
            AssertPixels("?shape=RECTANGLE", (r, b) => new[] { new Point(r / 2, 0), new Point(r / 2, b),
                new Point(0, b / 2), new Point(r, b / 2) }, (r, b) => new[] { new Point(r / 2, b / 2) });
        }

        [Fact]
        public void AnswerIsThePngAlone()
        {
            WebClient client = new WebClient();
            byte[] png = client.DownloadData(Site.Url + "?shape=triangle");
            Assert.Equal("image/png", client.ResponseHeaders[HttpResponseHeader.ContentType]);
            // ASCII decoding keeps one char per byte; a PNG ends with the IEND type plus a 4-byte
            // CRC, and IndexOf finds the first match, so trailing or earlier text fails.
            Assert.Equal(png.Length - 8, Encoding.ASCII.GetString(png).IndexOf("IEND"));
        }
    }
}
