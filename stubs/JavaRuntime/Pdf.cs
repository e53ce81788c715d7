// Stand-in for com.lowagie.text (iText 2) of the converted code: documents, tables and direct
// drawing are handed to iTextSharp.LGPLv2.Core, a .NET port of the same library line.
using System;
using T = iTextSharp.text;
using P = iTextSharp.text.pdf;

namespace com.lowagie.text.awt
{
	public class Color : java.lang.Object
	{
		internal readonly T.BaseColor value;
		public Color(int r, int g, int b) { value = new T.BaseColor(r, g, b); }
	}
}

namespace com.lowagie.text
{
	public interface Element
	{
		public static class __Fields
		{
			public const int ALIGN_LEFT = 0;
			public const int ALIGN_MIDDLE = 5;
		}
	}

	internal interface Wrapped { T.IElement element { get; } }

	public class DocumentException : java.lang.Exception
	{
		public DocumentException() { }
		public DocumentException(string message) : base(message) { }
	}

	public class Rectangle : java.lang.Object
	{
		internal T.Rectangle rect;
		internal Rectangle(T.Rectangle rect) { this.rect = rect; }
		public virtual Rectangle rotate() => new Rectangle(rect.Rotate());
		public virtual float getHeight() => rect.Height;
		public virtual float getWidth() => rect.Width;
		public virtual void setBackgroundColor(awt.Color backgroundColor) => rect.BackgroundColor = backgroundColor.value;
		public virtual void setBorderWidth(float borderWidth) => rect.BorderWidth = borderWidth;
	}

	public class PageSize : java.lang.Object
	{
		public static readonly Rectangle A4 = new Rectangle(T.PageSize.A4);
	}

	public class Font : java.lang.Object
	{
		internal readonly T.Font font;
		public Font(pdf.BaseFont bf, float size) { font = new T.Font(bf.font, size); }
		public virtual void setColor(int red, int green, int blue) => font.SetColor(red, green, blue);
	}

	public class Chunk : java.lang.Object, Element, Wrapped
	{
		private readonly T.Chunk chunk;
		public Chunk(string content, Font font) { chunk = new T.Chunk(content, font.font); }
		T.IElement Wrapped.element => chunk;
		public virtual Chunk setUnderline(awt.Color color, float thickness, float thicknessMul, float yPosition, float yPositionMul, int cap)
		{
			chunk.SetUnderline(color.value, thickness, thicknessMul, yPosition, yPositionMul, cap);
			return this;
		}
	}

	public class Phrase : java.lang.Object, Element, Wrapped
	{
		internal readonly T.Phrase phrase;
		public Phrase(string @string, Font font) : this(new T.Phrase(@string, font.font)) { }
		private protected Phrase(T.Phrase phrase) { this.phrase = phrase; }
		T.IElement Wrapped.element => phrase;
	}

	public class Paragraph : Phrase
	{
		public Paragraph(string @string, Font font) : base(new T.Paragraph(@string, font.font)) { }
	}

	public class Document : java.lang.Object
	{
		internal readonly T.Document document;
		private readonly Rectangle pageSize;
		public Document(Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
		{
			this.pageSize = pageSize;
			document = new T.Document(pageSize.rect, marginLeft, marginRight, marginTop, marginBottom);
		}
		public virtual bool add(Element element)
		{
			// An Element implemented outside these wrapper classes throws InvalidCastException
			// here, while iText accepts any Element implementation.
			try { return document.Add(((Wrapped)element).element); }
			catch (T.DocumentException e) { throw new DocumentException(e.Message); }
		}
		public virtual bool addAuthor(string author) => document.AddAuthor(author);
		public virtual bool addSubject(string subject) => document.AddSubject(subject);
		public virtual bool newPage() => document.NewPage();
		public virtual Rectangle getPageSize() => pageSize;
		public virtual float bottomMargin() => document.BottomMargin;
		public virtual float topMargin() => document.TopMargin;
		public virtual void open() => document.Open();
		public virtual void close() => document.Close();
	}
}

namespace com.lowagie.text.pdf
{
	public abstract class BaseFont : java.lang.Object
	{
		public const bool NOT_EMBEDDED = false;
		internal P.BaseFont font;
		public static BaseFont createFont(string name, string encoding, bool embedded)
		{
			try { return new Cid { font = P.BaseFont.CreateFont(name, encoding, embedded) }; }
			catch (T.DocumentException e) { throw new DocumentException(e.Message); }
			catch (System.IO.IOException e) { throw new java.io.IOException(e.Message); }
		}
		private sealed class Cid : BaseFont { }
	}

	public class PdfPCell : Rectangle
	{
		internal readonly P.PdfPCell cell;
		public PdfPCell() : this(new P.PdfPCell()) { }
		private PdfPCell(P.PdfPCell cell) : base(cell) { this.cell = cell; }
		public virtual void setFixedHeight(float fixedHeight) => cell.FixedHeight = fixedHeight;
		public virtual void setHorizontalAlignment(int horizontalAlignment) => cell.HorizontalAlignment = horizontalAlignment;
		public virtual void setVerticalAlignment(int verticalAlignment) => cell.VerticalAlignment = verticalAlignment;
		public virtual void setPhrase(Phrase phrase) => cell.Phrase = phrase.phrase;
	}

	public class PdfPTable : java.lang.Object, Element, Wrapped
	{
		private readonly P.PdfPTable table;
		public PdfPTable(int numColumns) { table = new P.PdfPTable(numColumns); }
		T.IElement Wrapped.element => table;
		public virtual void addCell(PdfPCell cell) => table.AddCell(cell.cell);
		public virtual void setHeaderRows(int headerRows) => table.HeaderRows = headerRows;
		public virtual void setHorizontalAlignment(int horizontalAlignment) => table.HorizontalAlignment = horizontalAlignment;
		public virtual void setSpacingAfter(float spacing) => table.SpacingAfter = spacing;
		public virtual void setWidthPercentage(float widthPercentage) => table.WidthPercentage = widthPercentage;
	}

	public class PdfContentByte : java.lang.Object
	{
		public const int ALIGN_CENTER = 1;
		public const int ALIGN_RIGHT = 2;
		public const int LINE_CAP_BUTT = 0;
		private readonly P.PdfContentByte cb;
		internal PdfContentByte(P.PdfContentByte cb) { this.cb = cb; }
		public virtual void beginText() => cb.BeginText();
		public virtual void endText() => cb.EndText();
		public virtual void moveTo(float x, float y) => cb.MoveTo(x, y);
		public virtual void lineTo(float x, float y) => cb.LineTo(x, y);
		public virtual void stroke() => cb.Stroke();
		public virtual void setFontAndSize(BaseFont bf, float size) => cb.SetFontAndSize(bf.font, size);
		public virtual void setLineWidth(float w) => cb.SetLineWidth(w);
		public virtual void setRGBColorFill(int red, int green, int blue) => cb.SetRgbColorFill(red, green, blue);
		public virtual void setRGBColorStroke(int red, int green, int blue) => cb.SetRgbColorStroke(red, green, blue);
		public virtual void showTextAligned(int alignment, string text, float x, float y, float rotation) => cb.ShowTextAligned(alignment, text, x, y, rotation);
	}

	public class PdfWriter : java.lang.Object
	{
		private readonly P.PdfWriter writer;
		private PdfWriter(P.PdfWriter writer) { this.writer = writer; }
		public static PdfWriter getInstance(Document document, java.io.OutputStream os)
			=> new PdfWriter(P.PdfWriter.GetInstance(document.document, new OutputStreamAdapter(os)));
		public virtual PdfContentByte getDirectContent() => new PdfContentByte(writer.DirectContent);

		/// <summary>A java.io.OutputStream as a .NET stream for iTextSharp.</summary>
		private sealed class OutputStreamAdapter : System.IO.Stream
		{
			private readonly java.io.OutputStream os;
			internal OutputStreamAdapter(java.io.OutputStream os) { this.os = os; }
			public override void Write(byte[] buffer, int offset, int count) => os.write(buffer, offset, count);
			public override void Flush() => os.flush();
			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			/// <summary>
			/// Disposing does not close the wrapped OutputStream, so closing the document leaves it
			/// open, unlike iText, whose writer closes its stream on document close by default.
			/// </summary>
			protected override void Dispose(bool disposing) { }
		}
	}
}
