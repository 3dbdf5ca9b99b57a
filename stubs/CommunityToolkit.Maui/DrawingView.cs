// Stand-in for CommunityToolkit.Maui's DrawingView (signature pad). There is no touch screen: the host draws a
// stroke with AddLine; GetImageStream renders the kept lines to a PNG with SkiaSharp.
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;
using SkiaSharp;

namespace CommunityToolkit.Maui.Views;

public class DrawingLine : IDrawingLine
{
    public ObservableCollection<PointF> Points { get; set; } = [];
    public Color LineColor { get; set; } = Colors.Black;
    public float LineWidth { get; set; } = 5;
}

public class DrawingLineCompletedEventArgs(IDrawingLine lastDrawingLine) : EventArgs
{
    public IDrawingLine LastDrawingLine { get; } = lastDrawingLine;
}

public class DrawingView : View
{
    public static readonly BindableProperty LinesProperty =
        BindableProperty.Create(nameof(Lines), typeof(ObservableCollection<IDrawingLine>), typeof(DrawingView),
            defaultValueCreator: _ => new ObservableCollection<IDrawingLine>());

    public static readonly BindableProperty LineColorProperty =
        BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(DrawingView), Colors.Black);

    public static readonly BindableProperty LineWidthProperty =
        BindableProperty.Create(nameof(LineWidth), typeof(float), typeof(DrawingView), 5f);

    public static readonly BindableProperty IsMultiLineModeEnabledProperty =
        BindableProperty.Create(nameof(IsMultiLineModeEnabled), typeof(bool), typeof(DrawingView), false);

    public static readonly BindableProperty ShouldClearOnFinishProperty =
        BindableProperty.Create(nameof(ShouldClearOnFinish), typeof(bool), typeof(DrawingView), false);

    public event EventHandler<DrawingLineCompletedEventArgs>? DrawingLineCompleted;

    public ObservableCollection<IDrawingLine> Lines
    {
        get => (ObservableCollection<IDrawingLine>)GetValue(LinesProperty);
        set => SetValue(LinesProperty, value);
    }

    public Color LineColor
    {
        get => (Color)GetValue(LineColorProperty);
        set => SetValue(LineColorProperty, value);
    }

    public float LineWidth
    {
        get => (float)GetValue(LineWidthProperty);
        set => SetValue(LineWidthProperty, value);
    }

    // When false, each new stroke replaces the previous one.
    public bool IsMultiLineModeEnabled
    {
        get => (bool)GetValue(IsMultiLineModeEnabledProperty);
        set => SetValue(IsMultiLineModeEnabledProperty, value);
    }

    public bool ShouldClearOnFinish
    {
        get => (bool)GetValue(ShouldClearOnFinishProperty);
        set => SetValue(ShouldClearOnFinishProperty, value);
    }

    public void Clear() => Lines.Clear();

    // One finished stroke of the finger, in view coordinates, drawn with the view's colour and width.
    public void AddLine(IEnumerable<PointF> points)
    {
        var line = new DrawingLine { Points = new(points), LineColor = LineColor, LineWidth = LineWidth };
        if (line.Points.Count == 0)
            return;
        if (!IsMultiLineModeEnabled)
            Lines.Clear();
        Lines.Add(line);
        DrawingLineCompleted?.Invoke(this, new DrawingLineCompletedEventArgs(line));
        if (ShouldClearOnFinish)
            Lines.Clear();
    }

    // PNG of desiredWidth x desiredHeight on white: the drawn area (the view's size once laid out, else the
    // lines' extent) is scaled to fit, keeping its proportions.
    public Task<Stream> GetImageStream(double desiredWidth, double desiredHeight, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        var lines = Lines.ToList();
        float areaW = (float)Width, areaH = (float)Height;
        if (areaW <= 0 || areaH <= 0)
        {
            areaW = areaH = 1;
            foreach (var l in lines)
                foreach (var p in l.Points)
                {
                    areaW = Math.Max(areaW, p.X + l.LineWidth / 2);
                    areaH = Math.Max(areaH, p.Y + l.LineWidth / 2);
                }
        }
        int w = Math.Max(1, (int)Math.Round(desiredWidth)), h = Math.Max(1, (int)Math.Round(desiredHeight));
        float scale = Math.Min(w / areaW, h / areaH);

        using var bitmap = new SKBitmap(w, h);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.White);
            canvas.Scale(scale);
            foreach (var line in lines)
            {
                var c = line.LineColor;
                using var paint = new SKPaint
                {
                    Color = new SKColor((byte)(c.Red * 255), (byte)(c.Green * 255), (byte)(c.Blue * 255), (byte)(c.Alpha * 255)),
                    StrokeWidth = line.LineWidth,
                    IsStroke = true,
                    IsAntialias = true,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round,
                };
                // Points are joined by straight segments; the toolkit can smooth a drawn path,
                // which this stub never does.
                using var builder = new SKPathBuilder();
                builder.MoveTo(line.Points[0].X, line.Points[0].Y);
                foreach (var p in line.Points)
                    builder.LineTo(p.X, p.Y);
                using var path = builder.Detach();
                canvas.DrawPath(path, paint);
            }
        }
        using var image = SKImage.FromBitmap(bitmap);
        using var png = image.Encode(SKEncodedImageFormat.Png, 100);
        return Task.FromResult<Stream>(new MemoryStream(png.ToArray()));
    }
}
