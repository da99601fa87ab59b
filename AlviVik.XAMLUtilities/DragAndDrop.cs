/*
 * Attached properties that wire WPF elements and items controls into drag-and-drop. Setting
 * AllowedDragEffects or AllowItemDrag hooks a preview left-button-down handler. That handler gives
 * DragWindow a factory that wraps the element's content in a DraggableViewModel and packages it as
 * a data object. Setting AllowedDropEffects or AllowItemDrop hooks the drag enter, over, leave and
 * drop events. Plain elements then hand the dragged model to their content wrapper, and items
 * controls insert the item into the bound ListViewModel at the position under the pointer. One
 * static InsertionAdorner is shared by every items control and marks that position while a drag is
 * over it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Documents;
using System.Linq;
using System.Windows.Controls.Primitives;

namespace AlviVik.XAMLUtilities {
  public static class DragAndDrop {

    #region ShouldShowDropCues

    /// <summary>
    /// Gets whether the ShowDropCues property should be updated.
    /// </summary>
    public static readonly DependencyProperty ShouldShowDropCuesProperty =
        DependencyProperty.RegisterAttached("ShouldShowDropCues", typeof(bool),
        typeof(DragAndDrop), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetShouldShowDropCues(DependencyObject obj) {
      return (bool)obj.GetValue(ShouldShowDropCuesProperty);
    }

    public static void SetShouldShowDropCues(DependencyObject obj, bool value) {
      obj.SetValue(ShouldShowDropCuesProperty, value);
    }

    /// <summary>
    /// Gets whether cues for dropping items should be shown.  Typically used to highlight drop targets.
    /// </summary>
    public static readonly DependencyProperty ShowDropCuesProperty =
        DependencyProperty.RegisterAttached("ShowDropCues", typeof(bool),
        typeof(DragAndDrop), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetShowDropCues(DependencyObject obj) {
      return (bool)obj.GetValue(ShowDropCuesProperty);
    }

    public static void SetShowDropCues(DependencyObject obj, bool value) {
      obj.SetValue(ShowDropCuesProperty, value);
    }

    #endregion

    #region DragStyleKey

    /// <summary>
    /// Gets the key used to locate the drag style for this window.
    /// </summary>
    public static readonly DependencyProperty DragStyleKeyProperty =
        DependencyProperty.RegisterAttached("DragStyleKey", typeof(object),
        typeof(DragAndDrop), new UIPropertyMetadata(null));

    public static object GetDragStyleKey(DependencyObject obj) {
      return obj.GetValue(DragStyleKeyProperty);
    }

    public static void SetDragStyleKey(DependencyObject obj, object value) {
      obj.SetValue(DragStyleKeyProperty, value);
    }
    #endregion

    #region AllowedDragEffects

    /// <summary>
    /// Gets whether the attached framework element allows dragging from a <see cref="DragWindow"/>,
    /// and the effects that should be displayed when dragging it.
    /// </summary>
    public static readonly DependencyProperty AllowedDragEffectsProperty =
        DependencyProperty.RegisterAttached("AllowedDragEffects", typeof(DragDropEffects),
        typeof(DragAndDrop), new UIPropertyMetadata(DragDropEffects.None, AllowedDragEffectsChanged));

    public static DragDropEffects GetAllowedDragEffects(DependencyObject obj) {
      return (DragDropEffects)obj.GetValue(AllowedDragEffectsProperty);
    }

    public static void SetAllowedDragEffects(DependencyObject obj, DragDropEffects value) {
      obj.SetValue(AllowedDragEffectsProperty, value);
    }

    /// <summary>
    /// The handler is removed before it is added, and removing a handler that was never attached
    /// does nothing. Setting the property repeatedly therefore leaves at most one subscription, and
    /// setting None leaves none.
    /// </summary>
    private static void AllowedDragEffectsChanged(
        object sender, DependencyPropertyChangedEventArgs e) {
      DragDropEffects value = (DragDropEffects)e.NewValue;
      UnsubscribeFromContentDragEvent(sender);
      if (value != DragDropEffects.None) {
        SubscribeToContentDragEvent(sender);
      }
    }

    private static void SubscribeToContentDragEvent(object sender) {
      IInputElement control = sender as IInputElement;
      // The preview (tunnelling) event reaches this handler before child controls handle the
      // press, so the drag can start even over interactive content.
      control.PreviewMouseLeftButtonDown += control_MouseLeftButtonDown;
    }

    private static void control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // The converter turns whatever content was found into a DraggableViewModel, whose Model is
      // the wrapper's DragModel and whose OriginalItem is the wrapper itself.
      HandleMouseLeftButtonDown(sender as DependencyObject, obj => AsDraggable(obj as IWrapperViewModel), e);
    }

    /// <summary>
    /// The factory lambda reads Content and falls back to DataContext when Content is null. It then
    /// applies the optional converter and packages the result with ObjectExport.PrepareDataObject
    /// in the Text, Rtf, Bitmap and "Object" formats. The drop handlers read only the "Object"
    /// format back. The second callback given to DragWindow removes any insertion adorner left over
    /// from the drag.
    /// </summary>
    private static void HandleMouseLeftButtonDown(DependencyObject sender, Func<object, object> data, MouseEventArgs e) {
      DragWindow.HandleMouseLeftButtonDown(sender, e, GetDragStyleKey(sender), () => {
        var orig = sender.GetValue(ContentControl.ContentProperty) ?? sender.GetValue(FrameworkElement.DataContextProperty);
        if (data != null)
          orig = data(orig);
        return ObjectExport.PrepareDataObject(
          orig, 368, new string[] { DataFormats.Text, DataFormats.Rtf, DataFormats.Bitmap, "Object" });
      }, () => DetachInsertionAdorner());
    }

    /// <summary>
    /// Only one insertion marker exists at a time across all items controls. Item DragEnter creates
    /// it, item DragOver updates it, and DragLeave or DragWindow's completion callback removes it.
    /// itemsControl_Drop reads its IsInFirstHalf to choose the insertion index.
    /// </summary>
    private static InsertionAdorner insertionAdorner;

    /// <summary>
    /// Setting the field back to null matters: CreateInsertionAdorner uses a non-null field to skip
    /// re-creation. Calling this again after detaching does nothing.
    /// </summary>
    private static void DetachInsertionAdorner() {
      if (insertionAdorner != null) {
        insertionAdorner.Detach();
        insertionAdorner = null;
      }
    }

    private static void UnsubscribeFromContentDragEvent(object sender) {
      IInputElement control = sender as IInputElement;
      control.PreviewMouseLeftButtonDown -= control_MouseLeftButtonDown;
    }
    #endregion

    #region AllowItemDrag

    /// <summary>
    /// Gets whether the items in the attached items control can be dragged from a <see cref="DragWindow"/>.
    /// </summary>
    public static readonly DependencyProperty AllowItemDragProperty =
        DependencyProperty.RegisterAttached("AllowItemDrag", typeof(bool),
        typeof(DragAndDrop), new UIPropertyMetadata(false, AllowItemDragChanged));

    public static bool GetAllowItemDrag(DependencyObject obj) {
      return (bool)obj.GetValue(AllowItemDragProperty);
    }

    public static void SetAllowItemDrag(DependencyObject obj, bool value) {
      obj.SetValue(AllowItemDragProperty, value);
    }

    /// <summary>
    /// Same remove-then-add pattern as AllowedDragEffectsChanged, so toggling true twice never
    /// doubles the handler.
    /// </summary>
    private static void AllowItemDragChanged(object sender, DependencyPropertyChangedEventArgs e) {
      bool value = (bool)e.NewValue;
      UnsubscribeFromItemDragEvent(sender);
      if (value) {
        SubscribeToItemDragEvent(sender);
      }
    }

    private static void SubscribeToItemDragEvent(object sender) {
      ItemsControl itemsControl = sender as ItemsControl;
      itemsControl.PreviewMouseLeftButtonDown += itemsControl_MouseLeftButtonDown;
    }

    private static void UnsubscribeFromItemDragEvent(object sender) {
      ItemsControl itemsControl = sender as ItemsControl;
      itemsControl.PreviewMouseLeftButtonDown -= itemsControl_MouseLeftButtonDown;
    }

    /// <summary>
    /// Press events bubble up from the visual element actually hit. ContainerFromElement walks from
    /// that source to the item container holding it.
    /// </summary>
    private static void itemsControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      ItemsControl control = sender as ItemsControl;
      var container = control.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;
      // A press on empty space inside the items control has no container, so no drag starts.
      if (container == null) return;

      // The converter ignores the content it is given and rebuilds the wrapper from the container.
      // It records the item's generator index and the source ItemsControl. itemsControl_Drop
      // compares this source with the target to decide between moving and copying. Clearing the
      // wrapper's Model later uses the index to remove the item from its source.
      HandleMouseLeftButtonDown(container, a => {
        var viewModel = container.GetValue(ContentControl.ContentProperty) as IWrapperViewModel;
        var draggable = AsDraggable(viewModel);
        draggable.OriginalIndex = control.ItemContainerGenerator.IndexFromContainer(container);
        draggable.SourceList = control;
        return draggable;
      }, e);
    }

    /// <summary>
    /// Creates a new wrapper on each drag, so index and source data never carry over between drags.
    /// </summary>
    private static DraggableViewModel AsDraggable(IWrapperViewModel viewModel) {
      return new DraggableViewModel() { Model = viewModel.DragModel, OriginalItem = viewModel };
    }

    #endregion

    #region AllowedDropEffects

    /// <summary>
    /// Gets whether the attached framework element allows dragging from a <see cref="DragWindow"/>,
    /// and the effects that should be displayed when dragging it.
    /// </summary>
    public static readonly DependencyProperty AllowedDropEffectsProperty =
        DependencyProperty.RegisterAttached("AllowedDropEffects", typeof(DragDropEffects),
        typeof(DragAndDrop), new UIPropertyMetadata(DragDropEffects.None, AllowedDropEffectsChanged));

    public static DragDropEffects GetAllowedDropEffects(DependencyObject obj) {
      return (DragDropEffects)obj.GetValue(AllowedDropEffectsProperty);
    }

    public static void SetAllowedDropEffects(DependencyObject obj, DragDropEffects value) {
      obj.SetValue(AllowedDropEffectsProperty, value);
    }

    /// <summary>
    /// Gets whether the attached framework element is a valid drop target.
    /// </summary>
    public static readonly DependencyProperty IsCurrentDropTargetProperty =
        DependencyProperty.RegisterAttached("IsCurrentDropTarget", typeof(bool),
        typeof(DragAndDrop), new UIPropertyMetadata(true));

    public static bool GetIsCurrentDropTarget(DependencyObject obj) {
      return (bool)obj.GetValue(IsCurrentDropTargetProperty);
    }

    public static void SetIsCurrentDropTarget(DependencyObject obj, bool value) {
      obj.SetValue(IsCurrentDropTargetProperty, value);
    }

    /// <summary>
    /// Same remove-then-add pattern; unsubscribing also resets AllowDrop to false before it may be
    /// set true again.
    /// </summary>
    private static void AllowedDropEffectsChanged(
        object sender, DependencyPropertyChangedEventArgs e) {
      var value = (DragDropEffects)e.NewValue;
      UnsubscribeFromContentDropEvent(sender);
      if (value != DragDropEffects.None) {
        SubscribeToContentDropEvent(sender);
      }
    }

    private static void SubscribeToContentDropEvent(object sender) {
      var control = sender as FrameworkElement;
      // WPF raises DragEnter, DragOver, DragLeave and Drop only on elements whose AllowDrop is
      // true.
      control.AllowDrop = true;
      control.GiveFeedback += control_GiveFeedback;
      control.DragEnter += control_DragEnter;
      control.DragLeave += control_DragLeave;
      control.DragOver += control_DragOver;
      control.Drop += control_Drop;
    }

    /// <summary>
    /// Plain drop target: the element's Content must be an IWrapperViewModel that receives the
    /// dragged wrapper's Model.
    /// </summary>
    private static void control_Drop(object sender, DragEventArgs e) {
      var control = sender as DependencyObject;
      var target = control.GetValue(ContentControl.ContentProperty) as IWrapperViewModel;
      var data = e.Data.GetData("Object") as IWrapperViewModel;
      // The target takes the model only when it can wrap it. With Move as the only allowed effect,
      // or Move allowed and the key state exactly ControlKey, the source model is cleared. For a
      // DraggableViewModel, clearing it removes the item from its source list.
      if (!CheckCanWrapData(sender, e)) return;
      target.Model = data.Model;
      // For example, with AllowedEffects Copy|Move and no key held, KeyStates is not ControlKey,
      // so the source keeps its model and the drop acts as a copy.
      if (e.AllowedEffects == DragDropEffects.Move ||
          (e.AllowedEffects & DragDropEffects.Move) != 0 && e.KeyStates == DragDropKeyStates.ControlKey) {
        data.Model = null;
      }
    }

    private static void control_DragOver(object sender, DragEventArgs e) {
      // The effect is reset on every DragOver, so a target that cannot take the model refuses the drop.
      e.Effects = CheckCanWrapData(sender, e) ? GetAllowedDropEffects(sender as DependencyObject) : DragDropEffects.None;
    }

    /// <summary>
    /// Clears the flag that CheckCanWrapData set during enter or over, so it does not stay true
    /// after the pointer has left.
    /// </summary>
    private static void control_DragLeave(object sender, DragEventArgs e) {
      DependencyObject control = sender as DependencyObject;
      SetIsCurrentDropTarget(control, false);
    }

    /// <summary>
    /// Uses the same rule as DragOver, so the cursor is right from the first moment the pointer is
    /// over the element.
    /// </summary>
    private static void control_DragEnter(object sender, DragEventArgs e) {
      e.Effects = CheckCanWrapData(sender, e) ? GetAllowedDropEffects(sender as DependencyObject) : DragDropEffects.None;
    }

    /// <summary>
    /// Reads the "Object" format as an IWrapperViewModel. It returns true only when that data is
    /// present and the target wrapper's CanWrapModel accepts its Model. Each call also writes the
    /// result to IsCurrentDropTarget. That property defaults to true, so an element reads as a
    /// current target until a drag first passes over it.
    /// </summary>
    private static bool CheckCanWrapData(object sender, DragEventArgs e) {
      var control = sender as DependencyObject;
      var target = control.GetValue(ContentControl.ContentProperty) as IWrapperViewModel;
      var data = e.Data.GetData("Object") as IWrapperViewModel;
      if (data != null && target.CanWrapModel(data.Model)) {
        SetIsCurrentDropTarget(control, true);
        return true;
      }
      else {
        SetIsCurrentDropTarget(control, false);
        return false;
      }
    }

    /// <summary>
    /// The handler does nothing and leaves Handled false, so WPF keeps its default drag cursors. It
    /// is attached and detached together with the other handlers.
    /// </summary>
    private static void control_GiveFeedback(object sender, GiveFeedbackEventArgs e) {
    }

    /// <summary>
    /// Mirrors SubscribeToContentDropEvent step for step, including turning AllowDrop off again.
    /// </summary>
    private static void UnsubscribeFromContentDropEvent(object sender) {
      var control = sender as FrameworkElement;
      control.AllowDrop = false;
      control.GiveFeedback -= control_GiveFeedback;
      control.DragEnter -= control_DragEnter;
      control.DragLeave -= control_DragLeave;
      control.DragOver -= control_DragOver;
      control.Drop -= control_Drop;
    }

    #endregion

    #region AllowItemDrop

    /// <summary>
    /// Gets whether the attached items control allows dragging from a <see cref="DragWindow"/>,
    /// and the effects that should be displayed when dragging it.
    /// </summary>
    public static readonly DependencyProperty AllowItemDropProperty =
        DependencyProperty.RegisterAttached("AllowItemDrop", typeof(bool),
        typeof(DragAndDrop), new UIPropertyMetadata(false, AllowItemDropChanged));

    public static bool GetAllowItemDrop(DependencyObject obj) {
      return (bool)obj.GetValue(AllowItemDropProperty);
    }

    public static void SetAllowItemDrop(DependencyObject obj, bool value) {
      obj.SetValue(AllowItemDropProperty, value);
    }

    public static readonly DependencyProperty BindableShouldShowDropCuesValueProperty =
        DependencyProperty.RegisterAttached("BindableShouldShowDropCuesValue", typeof(BindableValue),
        typeof(DragAndDrop), new UIPropertyMetadata(null));

    public static BindableValue GetBindableShouldShowDropCuesValue(DependencyObject obj) {
      return (BindableValue)obj.GetValue(BindableShouldShowDropCuesValueProperty);
    }

    public static void SetBindableShouldShowDropCuesValue(DependencyObject obj, BindableValue value) {
      obj.SetValue(BindableShouldShowDropCuesValueProperty, value);
    }

    /// <summary>
    /// Same remove-then-add pattern as the other property-changed callbacks.
    /// </summary>
    private static void AllowItemDropChanged(
        object sender, DependencyPropertyChangedEventArgs e) {
      bool value = (bool)e.NewValue;
      UnsubscribeFromItemDropEvent(sender);
      if (value) {
        SubscribeToItemDropEvent(sender);
      }
    }

    private static void SubscribeToItemDropEvent(object sender) {
      ItemsControl itemsControl = sender as ItemsControl;

      // set Allow Drop to true, otherwise Drop event won't rise.
      itemsControl.AllowDrop = true;
      itemsControl.DragEnter += itemsControl_DragEnter;
      itemsControl.DragLeave += itemsControl_DragLeave;
      itemsControl.GiveFeedback += itemsControl_GiveFeedback;
      itemsControl.DragOver += itemsControl_DragOver;
      itemsControl.Drop += itemsControl_Drop;
      // Registers itemsControl_ShouldShowDropCuesChanged for changes of the inherited
      // ShouldShowDropCues value on this items control. UnsubscribeFromItemDropEvent turns it off
      // again by passing false.
      BindableValue.EnableBoundPropertyChanged(itemsControl, true, ShouldShowDropCuesProperty, null, itemsControl_ShouldShowDropCuesChanged);
    }

    /// <summary>
    /// The result is written to the nearest ContentControl ancestor rather than to the list.
    /// Because ShowDropCues inherits, everything inside that ancestor sees it. The cue is false
    /// when no drag is in progress (DraggedData is null) or the ancestor's ShouldShowDropCues is
    /// off. Otherwise it reflects whether this list would accept the dragged item, after unwrapping
    /// any DraggableViewModel.
    /// </summary>
    private static void itemsControl_ShouldShowDropCuesChanged(object sender, DependencyPropertyChangedEventArgs e) {
      var itemsControl = sender as ItemsControl;
      var parent = Utilities.FindAncestor(typeof(ContentControl), itemsControl);
      if (parent == null) return;
      if (!GetShouldShowDropCues(parent) || DragWindow.DraggedData == null) {
        SetShowDropCues(parent, false);
      }
      else {
        var data = DragWindow.DraggedData.GetData("Object") as IWrapperViewModel;
        if (data is DraggableViewModel dragData) data = dragData.OriginalItem;
        var list = itemsControl.GetItemList();
        SetShowDropCues(parent, list.CheckListSupportsContent(data));
      }
    }

    /// <summary>
    /// Unwraps the DraggableViewModel so the list checks and stores the real item, while keeping
    /// the wrapper for its source list and index.
    /// </summary>
    private static void itemsControl_Drop(object sender, DragEventArgs e) {
      var itemsControl = sender as ItemsControl;
      var data = e.Data.GetData("Object") as IWrapperViewModel;
      var draggable = data as DraggableViewModel;
      if (draggable != null)
        data = draggable.OriginalItem;
      var list = itemsControl.GetItemList();
      if (!list.CheckListSupportsContent(data))
        return;

      // Get index to insert the dragged item.
      var target = GetTargetItemContainer(e, itemsControl);
      // With no container found (an empty list, or the pointer before the first item), the item
      // goes to the front.
      int insertIndex = 0;
      if (target != null) {
        insertIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(target);
        // For example, dropping in the second half of the item at index 2 gives 3, so the item
        // lands after it. No shift is made when the item under the pointer is the dragged item
        // itself.
        if (insertionAdorner != null && !insertionAdorner.IsInFirstHalf &&
            !Equals(itemsControl.ItemContainerGenerator.ItemFromContainer(target), data)) {
          ++insertIndex;
        }
      }

      // An IDragViewModel gets the first chance to perform the insert itself; when its Insert
      // returns true, no list is changed here.
      if (draggable?.OriginalItem is IDragViewModel dragViewModel && dragViewModel.Insert(itemsControl.DataContext as ListViewModel, insertIndex)) {
        e.Handled = true;
        return;
      }

      // Within the same list the item is moved; from another list a copy is inserted.
      if (draggable != null && draggable.SourceList != null &&
          draggable.SourceList.GetItemList().ListView.SourceCollection == list.ListView.SourceCollection) {
        // Removing the original shifts later items up by one. Example: in [A,B,C,D,E], dragging B
        // (index 1) to the second half of D gives 4, which drops to 3. After removing B the list
        // is [A,C,D,E], and inserting at 3 gives [A,C,D,B,E].
        if (draggable.OriginalIndex < insertIndex) {
          // We're moving in the same list and this change affects the insert index
          --insertIndex;
        }
        ((ListCollectionView)list.ListView).RemoveAt(draggable.OriginalIndex);
      }
      else {
        // From another list, a copy made by ListHelpers.Clone is inserted, so the source list
        // keeps its own instance.
        data = ListHelpers.Clone(data) as IWrapperViewModel;
      }
      ((IList)list.ListView.SourceCollection).Insert(insertIndex, data);
      e.Handled = true;
    }

    /// <summary>
    /// Gets the item container for the item under the drag event.
    /// </summary>
    private static FrameworkElement GetTargetItemContainer(DragEventArgs e, ItemsControl itemsControl) {
      // Walks the containers in order and reads the pointer position relative to each along the
      // panel's axis. It returns the first container whose extent contains the pointer. If the
      // pointer is before a container's start, it returns the previous container, or null for the
      // first. Past the end it returns the last container. Example: with vertical items 20 pixels
      // tall and the pointer 50 pixels below the first item's top, the offsets are 50, 30 and then
      // 10, so it returns the third container.
      if (itemsControl.Items.Count == 0) return null;
      FrameworkElement result = null;
      bool isVertical = Utilities.HasVerticalOrientation(itemsControl).Value;
      for (int i = 0; i < itemsControl.Items.Count; i++) {
        var container = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
        var mousePos = e.GetPosition(container);
        if (isVertical) {
          if (mousePos.Y < container.ActualHeight) {
            return mousePos.Y > 0 ? container : result;
          }
        }
        else if (mousePos.X < container.ActualWidth) {
          return mousePos.X > 0 ? container : result;
        }
        result = container;
      }
      return result;
    }

    /// <summary>
    /// Creates the insertion adorner.
    /// </summary>
    private static void CreateInsertionAdorner(ItemsControl itemsControl,
        FrameworkElement targetItemContainer, Point clickPosition) {
      // If the adorner already marks this container, it is kept and DragOver only updates its
      // side. A marker on any other container is replaced.
      if (targetItemContainer == null) return;

      if (insertionAdorner != null) {
        if (insertionAdorner.AdornedElement == targetItemContainer) return;
        DetachInsertionAdorner();
      }

      bool? isVertical = Utilities.HasVerticalOrientation(itemsControl);
      // When HasVerticalOrientation returns null, no adorner is created, and Drop then treats the
      // position as the first half.
      if (isVertical != null) {
        AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemsControl);
        insertionAdorner = new InsertionAdorner(isVertical.Value, Utilities.IsInFirstHalf(targetItemContainer, clickPosition, isVertical.Value), targetItemContainer, layer);
      }
    }

    /// <summary>
    /// Updates the insertion adorner.
    /// </summary>
    private static void UpdateInsertionAdorner(FrameworkElement targetItemContainer, Point targetPoint) {
      // Only recomputes which half of the container the pointer is in and redraws. The adorned
      // element stays the one chosen at creation.
      if (insertionAdorner != null) {
        insertionAdorner.IsInFirstHalf = Utilities.IsInFirstHalf(targetItemContainer, targetPoint, insertionAdorner.IsSeparatorVertical);
        insertionAdorner.InvalidateVisual();
      }
    }

    /// <summary>
    /// Any accepted item reports Copy, even when it comes from the same list. Drop decides between
    /// move and copy from the source list, not from this effect.
    /// </summary>
    private static void itemsControl_DragOver(object sender, DragEventArgs e) {
      var itemsControl = sender as ItemsControl;
      var list = itemsControl.GetItemList();
      var data = e.GetDraggedObject();
      if (list.CheckListSupportsContent(data)) {
        e.Effects = DragDropEffects.Copy;
      }
      else {
        e.Effects = DragDropEffects.None;
        return;
      }
      var target = GetTargetItemContainer(e, itemsControl);
      if (target != null) UpdateInsertionAdorner(target, e.GetPosition(target));
    }

    /// <summary>
    /// Applies the same unwrapping as itemsControl_Drop, so enter, over and drop all test the same
    /// object.
    /// </summary>
    private static IWrapperViewModel GetDraggedObject(this DragEventArgs e) {
      var data = e.Data.GetData("Object") as IWrapperViewModel;
      if (data is DraggableViewModel draggable)
        data = draggable.OriginalItem;
      return data;
    }

    /// <summary>
    /// Three checks in order. First, an IObservableList source whose FilterItem returns null
    /// rejects the item. Second, an IDragViewModel can refuse through CanInsert. Third, the item's
    /// runtime type must be assignable to the first generic argument of the source collection's
    /// type. For example, a collection of some wrapper type accepts subclasses of that type. A null
    /// list or null item fails the last check.
    /// </summary>
    private static bool CheckListSupportsContent(this ListViewModel list, IWrapperViewModel viewModel) {
      if (list != null && list.ListView.SourceCollection is IObservableList observable && observable.FilterItem(viewModel) == null)
        return false;
      if (viewModel is IDragViewModel drag && !drag.CanInsert(list))
        return false;
      return list != null && viewModel != null &&
             list.ListView.SourceCollection.GetType().GetGenericArguments()[0].IsAssignableFrom(viewModel.GetType());
    }

    /// <summary>
    /// Returns null when the DataContext is not a ListViewModel; CheckListSupportsContent then
    /// rejects every drop, before any caller reaches list members.
    /// </summary>
    private static ListViewModel GetItemList(this ItemsControl itemsControl) {
      return itemsControl.DataContext as ListViewModel;
    }

    private static void itemsControl_GiveFeedback(object sender, GiveFeedbackEventArgs e) {
    }

    /// <summary>
    /// Removing the marker on leave means the next DragEnter creates a fresh one for whichever
    /// container is then under the pointer.
    /// </summary>
    private static void itemsControl_DragLeave(object sender, DragEventArgs e) {
      DetachInsertionAdorner();
    }

    private static void itemsControl_DragEnter(object sender, DragEventArgs e) {
      var target = GetTargetItemContainer(e, sender as ItemsControl);
      // Effects start as None here and are set properly by the DragOver that follows. The adorner
      // is created only when the list accepts the item and a container lies under the pointer.
      e.Effects = DragDropEffects.None;
      if (CheckListSupportsContent(((ItemsControl)sender).GetItemList(), e.GetDraggedObject()) && target != null) {
        CreateInsertionAdorner(sender as ItemsControl, target, e.GetPosition(target));
      }
    }

    /// <summary>
    /// Mirrors SubscribeToItemDropEvent, including turning off the drop-cue change notification.
    /// </summary>
    private static void UnsubscribeFromItemDropEvent(object sender) {
      var itemsControl = sender as ItemsControl;
      itemsControl.AllowDrop = false;
      itemsControl.DragEnter -= itemsControl_DragEnter;
      itemsControl.DragLeave -= itemsControl_DragLeave;
      itemsControl.GiveFeedback -= itemsControl_GiveFeedback;
      itemsControl.DragOver -= itemsControl_DragOver;
      itemsControl.Drop -= itemsControl_Drop;
      BindableValue.EnableBoundPropertyChanged(itemsControl, false, ShouldShowDropCuesProperty, null, itemsControl_ShouldShowDropCuesChanged);
    }

    #endregion
  }
}
