/*
 * Drags an element in WPF with a live preview window that follows the cursor.
 * HandleMouseLeftButtonDown arms a drag by storing a data getter, a finish callback, a style key
 * and the start point in static fields, and it hooks mouse-up and preview mouse-move on the
 * element. Once the left button has moved past the system drag threshold, element_MouseMove calls
 * StartDragWindow. That method shows a topmost, click-through, semi-transparent window and runs
 * the modal DoDragDrop. Afterwards CleanUpDrag runs the callback only if the drop had an effect,
 * then resets every static field and unhooks the element. Because all state is static, only one
 * element can be armed or dragged at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Runtime.InteropServices;

namespace AlviVik.XAMLUtilities
{
  public static class DragWindow
  {
    /// <summary>
    /// True from the start of StartDragWindow or StartDrag until DoDragDrop returns;
    /// element_MouseMove checks it so a drag in progress is not started again.
    /// </summary>
    public static bool IsDragging = false;
    public static DataObject DraggedData { get; set; }

    private static Window _dragdropWindow = null;
    /// <summary>
    /// Mouse position relative to the armed element at button-down, measured against later moves to
    /// detect the drag threshold.
    /// </summary>
    private static Point _startPoint;

    /// <summary>
    /// Blocks until the drop ends because DoDragDrop is modal. The handlers are attached and the
    /// preview window is shown before the call so the window can track the cursor during the drag.
    /// If DoDragDrop throws, the exception is swallowed and effects stays None, so the finish
    /// callback is not run.
    /// </summary>
    public static void StartDragWindow(DependencyObject draggedElement, MouseEventArgs e, DataObject data)
    {
      if (data == null) return;
      DraggedData = data;

      DragDrop.AddPreviewQueryContinueDragHandler(draggedElement, DragContinue);
      DragDrop.AddGiveFeedbackHandler(draggedElement, DragFeedback);

      IsDragging = true;

      CreateDragDropWindow(draggedElement, data);
      _dragdropWindow.Show();

      DragDropEffects effects = DragDropEffects.None;
      try
      {
        // Drop cues on the main window are on only while DoDragDrop runs; the finally block turns
        // them off even when the drag throws.
        DragAndDrop.SetShouldShowDropCues(Application.Current.MainWindow, true);
        effects = DragDrop.DoDragDrop(draggedElement, data, GetDragDropEffects());
      }
      catch { }
      finally
      {
        DragAndDrop.SetShouldShowDropCues(Application.Current.MainWindow, false);
      }

      DestroyDragDropWindow();

      // remove the handler
      DragDrop.RemovePreviewQueryContinueDragHandler(draggedElement, DragContinue);
      DragDrop.RemoveGiveFeedbackHandler(draggedElement, DragFeedback);

      IsDragging = false;
      // IsDragging is already false here, so DragFinished does not close the window again and goes
      // straight to CleanUpDrag with the real result.
      DragFinished(effects);
    }

    /// <summary>
    /// Plain drag with no preview window, no position tracking and no cleanup of the armed state;
    /// only IsDragging brackets the modal call.
    /// </summary>
    public static void StartDrag(DependencyObject draggedElement, MouseEventArgs e, DataObject data)
    {
      if (data == null) return;
      IsDragging = true;
      DragDrop.DoDragDrop(draggedElement, data, GetDragDropEffects());
      IsDragging = false;
    }

    private static void DestroyDragDropWindow()
    {
      if (_dragdropWindow != null)
      {
        _dragdropWindow.Close();
        _dragdropWindow = null;
      }
    }

    /// <summary>
    /// Replaces the static window field with a borderless, transparent, topmost window that sizes
    /// to its content. Without a style key it shows a rectangle painted by a VisualBrush of the
    /// dragged element, so the preview mirrors the element live. With a key it shows the data's
    /// "Object" entry in a ContentControl styled by that resource.
    /// </summary>
    public static void CreateDragDropWindow(DependencyObject dragElement, DataObject data)
    {
      _dragdropWindow = new Window();
      _dragdropWindow.WindowStyle = WindowStyle.None;
      _dragdropWindow.AllowsTransparency = true;
      _dragdropWindow.AllowDrop = false;
      _dragdropWindow.Background = null;
      _dragdropWindow.IsHitTestVisible = false;
      _dragdropWindow.SizeToContent = SizeToContent.WidthAndHeight;
      _dragdropWindow.Topmost = true;
      _dragdropWindow.ShowInTaskbar = false;
      // Set drag window transparent to mouse.
      _dragdropWindow.SourceInitialized += (sender, args) =>
      {
        // The window handle only exists from SourceInitialized on. Adding WS_EX_LAYERED and
        // WS_EX_TRANSPARENT lets mouse hits pass through, so drop targets under the cursor are hit
        // rather than the preview itself.
        var hwnd = ((HwndSource)PresentationSource.FromVisual(_dragdropWindow)).Handle;
        var extendedStyle = Win32.GetWindowLong(hwnd, Win32.GWL_EXSTYLE);
        Win32.SetWindowLong(hwnd, Win32.GWL_EXSTYLE, extendedStyle | Win32.WS_EX_LAYERED | Win32.WS_EX_TRANSPARENT);
      };

      // Both preview kinds take their width from the FrameworkElement that Utilities.FindAncestor
      // returns for the dragged element.
      var ancestor = Utilities.FindAncestor(typeof(FrameworkElement), dragElement) as FrameworkElement;
      FrameworkElement fe;

      if (dragStyleKey == null)
      {
        fe = new Rectangle
        {
          Width = ancestor.ActualWidth,
          Height = ancestor.ActualHeight,
          Fill = new VisualBrush(dragElement as Visual)
        };
      }
      else
      {
        // Height is left unset, so the styled content decides it and SizeToContent fits the window
        // to it.
        fe = new ContentControl
        {
          Content = data.GetData("Object"),
          Width = ancestor.ActualWidth,
        };
        fe.SetResourceReference(FrameworkElement.StyleProperty, dragStyleKey);
      }
      fe.Opacity = 0.75;
      _dragdropWindow.Content = fe;

      // Places the window at the cursor at once rather than waiting for the first
      // QueryContinueDrag.
      UpdateWindowLocation();
    }

    // This method will update the drag drop feedback window.
    private static void UpdateWindowLocation()
    {
      // Does nothing if no preview window exists or the cursor position cannot be read.
      if (_dragdropWindow != null)
      {
        Win32.POINT p;
        if (!Win32.GetCursorPos(out p))
        {
          return;
        }
        // The cursor is in device pixels; the window is placed in device-independent units.
        var point = new Point(p.X, p.Y);
        // The main window's transform converts pixels to units. For example, at 144 DPI the scale
        // is 96/144, so device point (300,150) becomes (200,100).
        var source = PresentationSource.FromVisual(Application.Current.MainWindow);
        if (source != null)
          point = source.CompositionTarget.TransformFromDevice.Transform(point);
        // Update the position of the visual feedback item.
        _dragdropWindow.Left = point.X;
        _dragdropWindow.Top = point.Y;
      }
    }

    /// <summary>
    /// Reached at the end of StartDragWindow and on mouse-up before any drag. On that mouse-up path
    /// the effect is None, so the finish callback is skipped.
    /// </summary>
    private static void DragFinished(DragDropEffects effects)
    {
      if (IsDragging)
      {
        DestroyDragDropWindow();
      }
      CleanUpDrag(effects);
    }

    private static void CleanUpDrag(DragDropEffects effects)
    {
      // The callback runs only for a drop that produced Copy or Move, never for a cancelled drag
      // or a plain click.
      if (effects != DragDropEffects.None && dragFinishedHandler != null)
        dragFinishedHandler();
      dragFinishedHandler = null;
      dataObjectGetter = null;
      DraggedData = null;
      IsDragging = false;
      dragStyleKey = null;

      // Unhooks the handlers attached in HandleMouseLeftButtonDown so the element no longer reacts
      // until it is armed again.
      if (draggedElement != null)
      {
        var element = draggedElement as IInputElement;
        element.MouseLeftButtonUp -= element_MouseLeftButtonUp;
        element.PreviewMouseMove -= element_MouseMove;

        draggedElement = null;
      }
    }

    #region Custom Drag/Drop Interface Methods

    /// <summary>
    /// Ctrl (either side) gives Copy; anything else gives Move. The keys are read once, when the
    /// drag starts.
    /// </summary>
    public static DragDropEffects GetDragDropEffects()
    {
      DragDropEffects ret = DragDropEffects.None;

      var isCtrlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
      var isShiftKeyDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

      if (isCtrlKeyDown)
        // okay, force copy
        ret |= DragDropEffects.Copy;
      else
        // otherwise, move
        ret |= DragDropEffects.Move;

      return ret;
    }

    private static void DragFeedback(object sender, GiveFeedbackEventArgs args)
    {
    }

    /// <summary>
    /// Raised repeatedly while the drag runs, so the preview window follows the cursor.
    /// </summary>
    private static void DragContinue(object sender, QueryContinueDragEventArgs e)
    {
      UpdateWindowLocation();
    }

    #endregion

    /// <summary>
    /// A release before the threshold is crossed ends the armed state without a drop.
    /// </summary>
    private static void element_MouseLeftButtonUp(object sender, MouseEventArgs e)
    {
      DragFinished(DragDropEffects.None);
    }

    /// <summary>
    /// If the button is no longer pressed, for example because it was released where the element
    /// never saw it, the move is handled as a mouse-up. Otherwise, with a start of (10,10) and a
    /// minimum distance of 4, moving to (15,10) gives 5 &gt; 4 and starts the drag.
    /// </summary>
    private static void element_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        if (!IsDragging && dataObjectGetter != null)
        {
          var position = e.GetPosition(draggedElement as IInputElement);
          if (Math.Abs(position.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
              Math.Abs(position.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
          {
            // The data getter is invoked only now. A null result makes StartDragWindow return at
            // once and leaves the element armed.
            StartDragWindow(sender as DependencyObject, e, dataObjectGetter());
          }
        }
      }
      else
        element_MouseLeftButtonUp(sender, e);
    }

    #region Handle mouse drag

    /// <summary>
    /// The next four fields are set by HandleMouseLeftButtonDown and cleared by CleanUpDrag.
    /// </summary>
    private static Func<DataObject> dataObjectGetter;
    private static Action dragFinishedHandler;
    private static DependencyObject draggedElement;
    private static object dragStyleKey;

    /// <summary>
    /// Call from the element's mouse-down handler. Any previously armed element is cleaned up first
    /// with None, so its callback does not run and only one element stays hooked.
    /// </summary>
    public static void HandleMouseLeftButtonDown(DependencyObject element, MouseEventArgs e,
                                                    object dragStyleKey,
                                                    Func<DataObject> dataObject, Action dragFinished)
    {
      if (draggedElement != null)
        CleanUpDrag(DragDropEffects.None);

      var ie = element as IInputElement;
      _startPoint = e.GetPosition(ie);
      dataObjectGetter = dataObject;
      dragFinishedHandler = dragFinished;
      // Qualified with the class name because the parameter has the same name as the static field.
      DragWindow.dragStyleKey = dragStyleKey;

      ie.MouseLeftButtonUp += element_MouseLeftButtonUp;
      ie.PreviewMouseMove += element_MouseMove;
      draggedElement = element;
    }
    #endregion
  }

  /// <summary>
  /// user32 imports for reading the cursor position and changing a window's extended style.
  /// </summary>
  class Win32
  {
    public struct POINT
    {
      public int X;
      public int Y;

      public POINT(int x, int y)
      {
        this.X = x;
        this.Y = y;
      }
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool GetCursorPos(out POINT pt);

    /// <summary>
    /// Index passed to GetWindowLong/SetWindowLong to select the extended-style value.
    /// </summary>
    public static int GWL_EXSTYLE = (-20);
    public static int WS_EX_LAYERED = 0x00080000;
    public static int WS_EX_TRANSPARENT = 0x00000020;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int newVal);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
  }
}
