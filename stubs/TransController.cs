// Replacement for the toolkit's zoom/rotate view (MToolkit.Controls.Transforms): TransController shows
// its content centred, scaled by Scale and turned by RotateAngle; ViewMode OeN shows it 1:1, Scale keeps
// the Scale value, every other mode fits OriginalWidth x OriginalHeight into the control (the fitted
// scale is written back through the Scale binding). MinScale hands out the smallest useful scale, the
// fitted one (at most 1:1). While Behavior.BehaviorAvalible is true the left mouse drags the content
// and the wheel zooms.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MToolkit.Controls.Transforms.Models;

namespace MToolkit.Controls.Transforms.Models
{
    public enum ViewMode { None, Scale, OeN, Adapt, Vertical, FullImageMode, WholeViewMode }
}

namespace MToolkit.Controls.Transforms
{
    public class TransformBehavior : DependencyObject
    {
        public static readonly DependencyProperty BehaviorAvalibleProperty =
            DependencyProperty.Register("BehaviorAvalible", typeof(bool), typeof(TransformBehavior), new PropertyMetadata(true));

        /// <summary>Drag and wheel zoom on (true) or off.</summary>
        public bool BehaviorAvalible
        {
            get { return (bool)GetValue(BehaviorAvalibleProperty); }
            set { SetValue(BehaviorAvalibleProperty, value); }
        }
    }

    public class TransController : ContentControl
    {
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(TransController),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Changed));
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(int), typeof(TransController), new PropertyMetadata(0, Changed));
        public static readonly DependencyProperty ViewModeProperty = DependencyProperty.Register("ViewMode", typeof(ViewMode), typeof(TransController), new PropertyMetadata(ViewMode.None, Changed));
        public static readonly DependencyProperty OriginalWidthProperty = DependencyProperty.Register("OriginalWidth", typeof(double), typeof(TransController), new PropertyMetadata(0.0, Changed));
        public static readonly DependencyProperty OriginalHeightProperty = DependencyProperty.Register("OriginalHeight", typeof(double), typeof(TransController), new PropertyMetadata(0.0, Changed));
        public static readonly DependencyProperty MinScaleProperty = DependencyProperty.Register("MinScale", typeof(double), typeof(TransController), new PropertyMetadata(0.0));

        private readonly ScaleTransform scale = new ScaleTransform();
        private readonly RotateTransform rotate = new RotateTransform();
        private readonly TranslateTransform move = new TranslateTransform();
        private readonly TransformGroup group;
        private Point last;
        private bool dragging;

        public TransController()
        {
            group = new TransformGroup { Children = { scale, rotate, move } };
            ClipToBounds = true;
            SizeChanged += (s, e) => Fit();
        }

        public double Scale { get { return (double)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }
        public int RotateAngle { get { return (int)GetValue(RotateAngleProperty); } set { SetValue(RotateAngleProperty, value); } }
        public ViewMode ViewMode { get { return (ViewMode)GetValue(ViewModeProperty); } set { SetValue(ViewModeProperty, value); } }
        public double OriginalWidth { get { return (double)GetValue(OriginalWidthProperty); } set { SetValue(OriginalWidthProperty, value); } }
        public double OriginalHeight { get { return (double)GetValue(OriginalHeightProperty); } set { SetValue(OriginalHeightProperty, value); } }
        /// <summary>The scale at which the whole (turned) original fits, at most 1; bind it one way to the source.</summary>
        public double MinScale { get { return (double)GetValue(MinScaleProperty); } set { SetValue(MinScaleProperty, value); } }

        public TransformBehavior Behavior { get; set; }

        private bool Avalible { get { return Behavior == null || Behavior.BehaviorAvalible; } }

        private static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TransController tc = (TransController)d;
            if (e.Property == ScaleProperty)
            {
                tc.scale.ScaleX = tc.scale.ScaleY = tc.Scale;
                return;
            }
            tc.rotate.Angle = tc.RotateAngle;
            if (e.Property == ViewModeProperty && tc.ViewMode != ViewMode.Scale)
            {
                tc.move.X = tc.move.Y = 0;
            }
            tc.Fit();
        }

        // Sets MinScale to the fit of the (turned) original size (at most 1), then Scale for the view
        // mode: 1 for OeN, unchanged for Scale, else the fit.
        private void Fit()
        {
            bool turned = RotateAngle / 90 % 2 != 0;
            double w = turned ? OriginalHeight : OriginalWidth, h = turned ? OriginalWidth : OriginalHeight;
            bool known = w > 0 && h > 0 && ActualWidth > 0 && ActualHeight > 0;
            double fit = known ? Math.Min(ActualWidth / w, ActualHeight / h) : 0;
            if (known)
            {
                SetCurrentValue(MinScaleProperty, Math.Min(fit, 1.0));
            }
            if (ViewMode == ViewMode.Scale || (ViewMode != ViewMode.OeN && !known))
            {
                return;
            }
            SetCurrentValue(ScaleProperty, ViewMode == ViewMode.OeN ? 1.0 : fit);
        }

        // The content is measured at its own size; the control asks for no more room than it is given.
        protected override Size MeasureOverride(Size constraint)
        {
            Size d = base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(Math.Min(d.Width, constraint.Width), Math.Min(d.Height, constraint.Height));
        }

        // The content keeps its own size, centred; scale, turn and drag act around its centre.
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            UIElement child = VisualChildrenCount > 0 ? GetVisualChild(0) as UIElement : null;
            if (child != null)
            {
                if (child.RenderTransform != group)
                {
                    child.RenderTransformOrigin = new Point(0.5, 0.5);
                    child.RenderTransform = group;
                }
                Size d = child.DesiredSize;
                child.Arrange(new Rect((arrangeBounds.Width - d.Width) / 2, (arrangeBounds.Height - d.Height) / 2, d.Width, d.Height));
            }
            return arrangeBounds;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            last = e.GetPosition(this);
            dragging = Avalible;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging || !Avalible || e.LeftButton != MouseButtonState.Pressed)
            {
                dragging = false;
                return;
            }
            Point p = e.GetPosition(this);
            move.X += p.X - last.X;
            move.Y += p.Y - last.Y;
            last = p;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Avalible)
            {
                return;
            }
            SetCurrentValue(ViewModeProperty, ViewMode.Scale);
            SetCurrentValue(ScaleProperty, Scale + (e.Delta > 0 ? 0.1 : -0.1));
            e.Handled = true;
        }
    }
}
