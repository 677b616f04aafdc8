using System;

namespace ASPRenderingService
{
  public partial class _Default : System.Web.UI.Page
  {
    /// <summary>
    /// The content type is set before any bytes are written.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      // Set the page to display a PNG image (don't remove this!)
      Response.ContentType = "image/png";

      // Create a new canvas
      Canvas myCanvas = new Canvas();

      // Without a query the shape is never set, so an ellipse relies on Canvas defaulting to one.
      if (Request.QueryString.Count > 0)
      {
        // Process the query string...
        // Set the type of shape to draw based on the query data
        string shapeType = Request.QueryString["shape"];
        // A missing "shape" key yields null here, and string.Equals with null returns false, so it
        // falls through to the ellipse; matching ignores case.
        if (string.Equals(shapeType, "triangle",
          StringComparison.InvariantCultureIgnoreCase))
        {
          myCanvas.MyShape = Canvas.Shapes.Triangle;
        }
        else if (string.Equals(shapeType, "rectangle",
          StringComparison.InvariantCultureIgnoreCase))
        {
          myCanvas.MyShape = Canvas.Shapes.Rectangle;
        }
        else
        {
          // default to an ellipse
          myCanvas.MyShape = Canvas.Shapes.Ellipse;
        }
      } // else not given any args - draw a default ellipse

      // Draw a shape.  The Render method encapsulates the drawing
      // and conversion to a PNG image.
      byte[] image = myCanvas.Render();
      myCanvas.Dispose();

      // Put the bytes in the HTTP response.
      Response.BinaryWrite(image);
    }
  }
}
