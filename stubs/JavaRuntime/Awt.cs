// Stand-in for java.awt and javax.imageio of the Java class library: drawing and PNG encoding are
// handed to SkiaSharp, text to the machine's fonts.
using System;
using SkiaSharp;

namespace java.awt
{
	public interface Shape { }
	public interface Stroke { }

	public class BasicStroke : java.lang.Object, Stroke
	{
		internal readonly float width;
		public BasicStroke(float width) { this.width = width; }
	}

	public class Color : java.lang.Object
	{
		public static readonly Color WHITE = new Color(255, 255, 255);
		public static readonly Color DARK_GRAY = new Color(64, 64, 64);
		public static readonly Color gray = new Color(128, 128, 128);
		internal readonly SKColor value;
		public Color(int r, int g, int b) { value = new SKColor((byte)r, (byte)g, (byte)b); }
		public Color(int rgb) : this((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF) { }
	}

	public class Font : java.lang.Object
	{
		public const int PLAIN = 0;
		internal readonly SKFont font;
		/// <summary>
		/// The style argument is ignored, so every font is plain, unlike Java, where a bold or
		/// italic style changes the face.
		/// </summary>
		public Font(string name, int style, int size)
		{
			string family = name == "SansSerif" ? "sans-serif" : name == "Serif" ? "serif" : name;
			font = new SKFont(SKTypeface.FromFamilyName(family) ?? SKTypeface.Default, size);
		}
	}

	public abstract class FontMetrics : java.lang.Object
	{
		private readonly SKFont font;
		private protected FontMetrics(SKFont font) { this.font = font; }
		public virtual int getAscent() => (int)Math.Round(-font.Metrics.Ascent);
		public virtual int getHeight() => (int)Math.Round(-font.Metrics.Ascent + font.Metrics.Descent + font.Metrics.Leading);
		public virtual int stringWidth(string str) => (int)Math.Round(font.MeasureText(str));
	}

	public class RenderingHints : java.lang.Object
	{
		public abstract class Key : java.lang.Object { }
		private sealed class HintKey : Key { }
		public static readonly Key KEY_ANTIALIASING = new HintKey();
		public static readonly Key KEY_TEXT_ANTIALIASING = new HintKey();
		public static readonly object VALUE_ANTIALIAS_ON = new java.lang.Object();
		public static readonly object VALUE_TEXT_ANTIALIAS_ON = new java.lang.Object();
	}

	/// <summary>Draws on a SkiaSharp canvas with Java's state: one colour, stroke, font and transform at a time.</summary>
	public abstract class Graphics2D : java.lang.Object
	{
		private readonly SKCanvas canvas;
		private SKColor color = SKColors.White;
		private float strokeWidth = 1;
		private bool antialias;
		private SKFont font = new Font("SansSerif", Font.PLAIN, 12).font;

		private protected Graphics2D(SKCanvas canvas) { this.canvas = canvas; }

		private SKPaint paint(SKPaintStyle style) => new SKPaint { Color = color, Style = style, StrokeWidth = strokeWidth, IsAntialias = antialias };

		public abstract void dispose();
		private protected void flush() => canvas.Flush();
		public abstract void draw(Shape s);
		private protected void drawPath(SKPath p) { using var sp = paint(SKPaintStyle.Stroke); canvas.DrawPath(p, sp); }
		public abstract void drawLine(int x1, int y1, int x2, int y2);
		private protected void line(int x1, int y1, int x2, int y2) { using var sp = paint(SKPaintStyle.Stroke); canvas.DrawLine(x1, y1, x2, y2, sp); }
		public abstract void drawString(string str, float x, float y);
		public abstract void drawString(string str, int x, int y);
		private protected void text(string str, float x, float y) { using var sp = paint(SKPaintStyle.Fill); canvas.DrawText(str, x, y, SKTextAlign.Left, font, sp); }
		public abstract void fillRect(int x, int y, int width, int height);
		private protected void rect(int x, int y, int width, int height, SKPaintStyle style) { using var sp = paint(style); canvas.DrawRect(x, y, width, height, sp); }
		public virtual void drawRect(int x, int y, int width, int height) => rect(x, y, width, height, SKPaintStyle.Stroke);
		public abstract void setColor(Color c);
		private protected void setColorValue(Color c) => color = c.value;
		public abstract void setFont(Font f);
		private protected void setFontValue(Font f) => font = f.font;
		public abstract void setRenderingHint(RenderingHints.Key hintKey, object hintValue);
		/// <summary>
		/// The key is ignored and the flag can only be turned on, unlike Java, which keeps each
		/// hint per key and can switch antialiasing off again.
		/// </summary>
		private protected void setAntialias(object hintValue) => antialias |= hintValue == RenderingHints.VALUE_ANTIALIAS_ON || hintValue == RenderingHints.VALUE_TEXT_ANTIALIAS_ON;
		public abstract void setStroke(Stroke s);
		/// <summary>
		/// Only a BasicStroke's width is kept, and any other Stroke throws an InvalidCastException,
		/// unlike Java, which accepts any Stroke.
		/// </summary>
		private protected void setStrokeWidth(Stroke s) => strokeWidth = ((BasicStroke)s).width;
		public abstract void setTransform(geom.AffineTransform tx);
		private protected void setMatrix(geom.AffineTransform tx) => canvas.SetMatrix(tx.matrix);
		public virtual FontMetrics getFontMetrics() => new Metrics(font);

		private sealed class Metrics : FontMetrics { internal Metrics(SKFont font) : base(font) { } }
	}

	internal sealed class SkiaGraphics : Graphics2D
	{
		internal SkiaGraphics(SKCanvas canvas) : base(canvas) { }
		public override void dispose() => flush();
		public override void draw(Shape s) => drawPath(((geom.Path2D)s).path);
		public override void drawLine(int x1, int y1, int x2, int y2) => line(x1, y1, x2, y2);
		public override void drawString(string str, float x, float y) => text(str, x, y);
		public override void drawString(string str, int x, int y) => text(str, x, y);
		public override void fillRect(int x, int y, int width, int height) => rect(x, y, width, height, SKPaintStyle.Fill);
		public override void setColor(Color c) => setColorValue(c);
		public override void setFont(Font f) => setFontValue(f);
		public override void setRenderingHint(RenderingHints.Key hintKey, object hintValue) => setAntialias(hintValue);
		public override void setStroke(Stroke s) => setStrokeWidth(s);
		public override void setTransform(geom.AffineTransform tx) => setMatrix(tx);
	}
}

namespace java.awt.image
{
	public interface RenderedImage { }

	public class BufferedImage : java.lang.Object, RenderedImage
	{
		public const int TYPE_INT_RGB = 1;
		internal readonly SKBitmap bitmap;
		public BufferedImage(int width, int height, int imageType)
		{
			// imageType is ignored and every image is opaque RGBA, unlike Java, whose pixel layout
			// follows the type.
			bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Opaque);
			bitmap.Erase(SKColors.Black);
		}
		public virtual int getWidth() => bitmap.Width;
		public virtual int getHeight() => bitmap.Height;
		public virtual Graphics2D createGraphics() => new SkiaGraphics(new SKCanvas(bitmap));
	}
}

namespace java.awt.geom
{
	public class AffineTransform : java.lang.Object
	{
		internal SKMatrix matrix = SKMatrix.Identity;
		public virtual void setToRotation(double theta, double anchorx, double anchory)
			=> matrix = SKMatrix.CreateRotation((float)theta, (float)anchorx, (float)anchory);
	}

	public abstract class Path2D : java.lang.Object, Shape
	{
		public const int WIND_EVEN_ODD = 0;
		internal readonly SKPath path = new SKPath { FillType = SKPathFillType.EvenOdd };
	}

	public sealed class GeneralPath : Path2D
	{
		/// <summary>
		/// The rule is ignored and every path fills even-odd, unlike Java, which uses the winding
		/// rule that is passed in.
		/// </summary>
		public GeneralPath(int rule) { }
		public void moveTo(float x, float y) => path.MoveTo(x, y);
		public void moveTo(double x, double y) => path.MoveTo((float)x, (float)y);
		public void lineTo(float x, float y) => path.LineTo(x, y);
		public void lineTo(double x, double y) => path.LineTo((float)x, (float)y);
	}
}

namespace javax.imageio.stream
{
	public interface ImageOutputStream { void close(); }

	internal sealed class OutputStreamImage : java.lang.Object, ImageOutputStream
	{
		internal readonly java.io.OutputStream output;
		internal OutputStreamImage(java.io.OutputStream output) { this.output = output; }
		// As in Java, closing flushes to the destination and leaves the destination open.
		public void close() => output.flush();
	}
}

namespace javax.imageio
{
	public sealed class ImageIO : java.lang.Object
	{
		private ImageIO() { }
		public static stream.ImageOutputStream createImageOutputStream(object output) => new stream.OutputStreamImage((java.io.OutputStream)output);
		public static java.util.Iterator getImageWritersByFormatName(string formatName)
		{
			var writers = new java.util.ArrayList();
			// Only "png" yields a writer here, unlike Java, which also has writers for formats
			// such as jpeg and bmp.
			if (formatName.Equals("png", StringComparison.OrdinalIgnoreCase)) writers.add(new PngWriter());
			return new java.util.ListIterator(writers.items);
		}
	}

	public abstract class ImageWriter : java.lang.Object
	{
		private stream.OutputStreamImage output;
		public virtual void setOutput(object output) { this.output = (stream.OutputStreamImage)output; }
		public virtual void write(java.awt.image.RenderedImage image)
		{
			using SKData png = ((java.awt.image.BufferedImage)image).bitmap.Encode(SKEncodedImageFormat.Png, 100);
			output.output.write(png.ToArray());
			output.output.flush();
		}
		public virtual void dispose() => output = null;
	}

	internal sealed class PngWriter : ImageWriter { }
}
