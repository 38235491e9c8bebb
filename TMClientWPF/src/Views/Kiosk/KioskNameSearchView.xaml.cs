/*
 * Adds drag scrolling to the employee list. A press records the start point and scroll offset.
 * Movement past a small threshold captures the mouse and scrolls by the distance moved. Release
 * ends the drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Views.Kiosk
{
    public partial class KioskNameSearchView : UserControl
    {
        /// <summary>
        /// How many pixels the pointer must move vertically before a press counts as a drag, so a
        /// tap with a small wobble does not scroll.
        /// </summary>
        private const double DragThreshold = 8;

        private Point _dragStartPoint;
        private double _dragStartOffset;
        private bool _isMouseDown;
        private bool _isDragging;

        public KioskNameSearchView(KioskNameSearchViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void EmployeeList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(employeeList);
            _dragStartOffset = employeeList.VerticalOffset;
            _isMouseDown = true;
            _isDragging = false;
        }

        private void EmployeeList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseDown || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point currentPoint = e.GetPosition(employeeList);
            double delta = currentPoint.Y - _dragStartPoint.Y;

            if (!_isDragging && Math.Abs(delta) < DragThreshold)
            {
                return;
            }

            // The mouse is captured on the first real drag step, so move and release events keep
            // reaching the list even if the pointer leaves it.
            if (!_isDragging)
            {
                _isDragging = true;
                employeeList.CaptureMouse();
            }

            // The offset moves opposite to the pointer. Starting at offset 100 and dragging down
            // 30 scrolls to 70, which brings earlier items into view.
            employeeList.ScrollToVerticalOffset(_dragStartOffset - delta);
            e.Handled = true;
        }

        private void EmployeeList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                employeeList.ReleaseMouseCapture();
                // Release is marked handled only after a drag, so a plain tap still goes on as a
                // normal click.
                e.Handled = true;
            }

            _isMouseDown = false;
            _isDragging = false;
        }
    }
}
