/*
 * Attaching a DomainDataSource to a grid makes its vertical scroll bar page through that source
 * instead of scrolling rows. Setting the attached property subscribes the grid's SizeChanged
 * handler. On each resize, the handler turns on custom scrolling and binds the bar's Maximum to
 * the last page index. It also enlarges the source's page size to fit the visible rows. Scroll
 * events then move the source to the page under the thumb one second later.
 */
using System;
using System.Linq;

namespace Telerik.Windows.Controls.GridView.Scrolling
{
    public class CustomScrolling
    {
        GridViewDataControl grid;

        public CustomScrolling(GridViewDataControl grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Changing this attached value on a grid hooks or unhooks the resize handler that drives
        /// paging.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DomainDataSourceProperty =
            System.Windows.DependencyProperty.RegisterAttached("DomainDataSource", typeof(System.Windows.Controls.DomainDataSource), typeof(CustomScrolling), new Telerik.Windows.PropertyMetadata(OnDomainDataSourcePropertyChanged));

        public static void SetDomainDataSource(System.Windows.DependencyObject dependencyObject, System.Windows.Controls.DomainDataSource value)
        {
            dependencyObject.SetValue(CustomScrolling.DomainDataSourceProperty, value);
        }

        public static System.Windows.Controls.DomainDataSource GetDomainDataSource(System.Windows.DependencyObject dependencyObject)
        {
            return (System.Windows.Controls.DomainDataSource)dependencyObject.GetValue(CustomScrolling.DomainDataSourceProperty);
        }

        /// <summary>
        /// The target is cast to GridViewDataControl, so attaching the property to any other object
        /// throws InvalidCastException.
        /// </summary>
        private static void OnDomainDataSourcePropertyChanged(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            GridViewDataControl grid = (GridViewDataControl)dependencyObject;
            System.Windows.Controls.DomainDataSource sourceNew = (System.Windows.Controls.DomainDataSource)e.NewValue;

            // Removing before adding keeps at most one subscription per grid; a null new value
            // leaves the grid unsubscribed.
            grid.SizeChanged -= SizeChanged;

            if (sourceNew != null)
            {
                grid.SizeChanged += SizeChanged;
            }
        }

        /// <summary>
        /// Runs on every resize, so the scroll bar setup below is reapplied each time the grid
        /// changes size.
        /// </summary>
        private static void SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            GridViewDataControl masterGrid = (GridViewDataControl)sender;

            var source = GetDomainDataSource(masterGrid);

            var scrollViewer = masterGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();

            if (scrollViewer != null)
            {
                scrollViewer.IsCustomScrollingEnabled = true;
                var vsb = scrollViewer.ChildrenOfType<System.Windows.Controls.Primitives.ScrollBar>().Where(s => s.Orientation == System.Windows.Controls.Orientation.Vertical).FirstOrDefault();

                if (vsb != null)
                {
                    System.Windows.Controls.ScrollViewer.SetVerticalScrollBarVisibility(masterGrid, System.Windows.Controls.ScrollBarVisibility.Visible);

                    // Local values are cleared so that Minimum, SmallChange and the Maximum
                    // binding below decide the bar's range in page units.
                    vsb.ClearValue(System.Windows.Controls.Primitives.ScrollBar.ViewportSizeProperty);
                    vsb.ClearValue(System.Windows.Controls.Primitives.ScrollBar.ValueProperty);
                    vsb.ClearValue(System.Windows.Controls.Primitives.ScrollBar.MaximumProperty);

                    vsb.Minimum = 0;
                    vsb.SmallChange = 1;
                    // Maximum becomes PageCount minus one, so the bar's values are zero-based page
                    // indexes; for example, 5 pages give a range of 0 to 4.
                    vsb.SetBinding(System.Windows.Controls.Primitives.ScrollBar.MaximumProperty, new System.Windows.Data.Binding("DataView.PageCount") { Source = source, Converter = new LastPageIndexConverter() });
                    // Removing first stops repeated resizes from stacking duplicate Scroll
                    // handlers on the same bar.
                    vsb.Scroll -= Scroll;
                    vsb.Scroll += Scroll;
                }

                // For example, a height of 500 with RowHeight 25 gives 20 rows; PageSize is raised
                // to that but never lowered.
                var numRows = (int)Math.Round(scrollViewer.RenderSize.Height / masterGrid.RowHeight);

                if (numRows > source.PageSize) {
                    source.PageSize = numRows;
                }
            }
        }
        /// <summary>
        /// Every Scroll event starts its own one-second timer, and each timer reads the bar's value
        /// only when it fires.
        /// </summary>
        private static void Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            var vsb = (System.Windows.Controls.Primitives.ScrollBar)sender;

            var masterGrid = vsb.ParentOfType<GridViewDataControl>();

            var source = GetDomainDataSource(masterGrid);

            var timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = System.TimeSpan.FromMilliseconds(1000);
            timer.Tick += (s, args)=>
            {
                timer.Stop();
                if (source.CanLoad)
                {
                    // Rounding maps a fractional thumb position to a page, e.g. 2.6 becomes page
                    // 3; MoveToPage runs only if that differs from the current page.
                    var index = (int)Math.Round(vsb.Value);

                    if (index != source.DataView.PageIndex)
                    {
                        source.DataView.MoveToPage(index);
                    }
                }
            };

            timer.Start();
        }

        /// <summary>
        /// Turns a page count into the last page index as a double, e.g. 5 becomes 4.0; converting
        /// back throws.
        /// </summary>
        private class LastPageIndexConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return (double)((int)value - 1);
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
   
}
