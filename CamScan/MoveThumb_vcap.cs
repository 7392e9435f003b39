/*
 * Drag handle that moves the ContentControl in its DataContext across a Canvas, clamping it inside
 * the canvas held in GlobalHelper._canvasVcap.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace VelraDex
{
    public class MoveThumb_vcap : Thumb
    {
        public MoveThumb_vcap()
        {
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta_vcap);
        }

        /// <summary>
        /// Does nothing unless DataContext is a ContentControl; the move is made by rewriting its
        /// Canvas.Left and Canvas.Top values.
        /// </summary>
        private void MoveThumb_DragDelta_vcap(object sender, DragDeltaEventArgs e)
        {
            ContentControl designerItem = DataContext as ContentControl;
            if (designerItem != null)
            {
                Point dragDeltaVector = new Point(e.HorizontalChange, e.VerticalChange);

                RotateTransform dragRotateTransform = designerItem.RenderTransform as RotateTransform;
                if (dragRotateTransform != null)
                {
                    // Applies the item's rotation to the raw delta so the move is expressed in
                    // canvas axes while the item is rotated.
                    dragDeltaVector = dragRotateTransform.Transform(dragDeltaVector);
                }
                
                double left = Canvas.GetLeft(designerItem) + dragDeltaVector.X;
                double top = Canvas.GetTop(designerItem) + dragDeltaVector.Y;
                double right = left + designerItem.ActualWidth;
                double bottom = top + designerItem.ActualHeight;

                // right and bottom come from the unclamped left and top, so an overflow moves the
                // item back, e.g. canvas 500 wide, item 100 wide, left 450 gives right 550, so
                // left becomes 400.
                if (left < 0) left = 0;
                if (top < 0) top = 0;
                if (right > GlobalHelper._canvasVcap.ActualWidth)
                {
                    left = GlobalHelper._canvasVcap.ActualWidth - designerItem.ActualWidth;
                }
                if (bottom > GlobalHelper._canvasVcap.ActualHeight)
                {
                    top = GlobalHelper._canvasVcap.ActualHeight - designerItem.ActualHeight;
                }
              
                Canvas.SetLeft(designerItem, left);
                Canvas.SetTop(designerItem, top);
            }
        }
    }

}
