// Stand-in for Silverlight 5's controls, dispatcher, timer, binding and page (plain: no layout or drawing),
// RIA Services' DomainDataSource and WebContextBase, and WCF's WebGetAttribute.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel.DomainServices.Client;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        internal readonly HashSet<DispatcherTimer> Timers = new HashSet<DispatcherTimer>();

        public void BeginInvoke(Action action) => queue.Enqueue(action);

        // The host's pump: queued work and due timers, for the given time.
        public void Run(TimeSpan duration)
        {
            DateTime end = DateTime.UtcNow + duration;
            do
            {
                while (queue.Count > 0) Invoke(queue.Dequeue());
                foreach (DispatcherTimer timer in Timers.Where(t => t.Due <= DateTime.UtcNow).ToList()) Invoke(timer.Fire);
                System.Threading.Thread.Sleep(10);
            }
            while (DateTime.UtcNow < end);
        }

        private void Invoke(Action action)
        {
            try { action(); }
            catch (Exception exception) when (Application.Current != null && Application.Current.Handle(exception)) { }
        }
    }

    public sealed class DispatcherTimer
    {
        internal DateTime Due;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        public void Start() { Due = DateTime.UtcNow + Interval; Deployment.Current.Dispatcher.Timers.Add(this); }
        public void Stop() => Deployment.Current.Dispatcher.Timers.Remove(this);
        internal void Fire() { Due = DateTime.UtcNow + Interval; Tick?.Invoke(this, EventArgs.Empty); }
    }
}

namespace System.Windows.Data
{
    public sealed class Binding(string path)
    {
        public string Path => path;
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }
    public class UserControl : Control { }
    public class Panel : FrameworkElement { }
    public class Grid : Panel { }
    public enum Orientation { Horizontal, Vertical }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

    public class ScrollViewer : Control
    {
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.RegisterAttached("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollViewer), null);

        public static void SetVerticalScrollBarVisibility(DependencyObject element, ScrollBarVisibility visibility) => element.SetValue(VerticalScrollBarVisibilityProperty, visibility);
    }

    // Pages through DomainContext's query method QueryName, PageSize entities a page (0: all).
    public class DomainDataSource : Control
    {
        private int pageSize;
        public DomainDataSource() { DataView = new DomainDataSourceView(this); }
        public DomainContext DomainContext { get; set; }
        public string QueryName { get; set; }
        public bool CanLoad => DomainContext != null;
        public DomainDataSourceView DataView { get; }
        public void Load() => DataView.MoveToPage(Math.Max(DataView.PageIndex, 0));

        // A change reloads the first page, once a page is loaded.
        public int PageSize
        {
            get => pageSize;
            set { pageSize = value; if (DataView.PageIndex >= 0) DataView.MoveToPage(0); }
        }
    }

    public sealed class DomainDataSourceView(DomainDataSource source) : IEnumerable, INotifyPropertyChanged
    {
        private IEnumerable entities = new object[0];
        public event PropertyChangedEventHandler PropertyChanged;
        public int PageIndex { get; private set; } = -1;
        public int PageCount { get; private set; }

        /// <summary>
        /// Loads at once and returns nothing; RIA Services' DomainDataSourceView.MoveToPage returns
        /// a bool, and the page comes from an asynchronous load.
        /// </summary>
        public void MoveToPage(int pageIndex)
        {
            DomainContext context = source.DomainContext;
            int size = source.PageSize;
            dynamic query = context.GetType().GetMethod(source.QueryName).Invoke(context, null);
            query.Skip = pageIndex * size;
            query.Take = size;
            dynamic operation = context.Load(query);
            entities = operation.Entities;
            PageIndex = pageIndex;
            PageCount = size > 0 ? (operation.TotalEntityCount + size - 1) / size : 1;
            foreach (string name in new[] { "PageIndex", "PageCount" }) PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public IEnumerator GetEnumerator() => entities.GetEnumerator();
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Carries no NewValue or ScrollEventType, both of which Silverlight's ScrollEventArgs has.
    /// </summary>
    public sealed class ScrollEventArgs : EventArgs { }

    public class ScrollBar : Control
    {
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ScrollBar), null);
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ScrollBar), null);
        public static readonly DependencyProperty ViewportSizeProperty = DependencyProperty.Register("ViewportSize", typeof(double), typeof(ScrollBar), null);
        public Orientation Orientation { get; set; } = Orientation.Vertical;
        public double Minimum { get; set; }
        public double SmallChange { get; set; }
        /// <summary>
        /// Maximum and Value have no setters here, and SetValue does not keep Value within range;
        /// Silverlight's RangeBase gives both setters and coerces Value between Minimum and
        /// Maximum.
        /// </summary>
        public double Maximum => (double)GetValue(MaximumProperty);
        public double Value => (double)GetValue(ValueProperty);
        public event EventHandler<ScrollEventArgs> Scroll;

        // What the user does by dragging the thumb.
        public void Drag(double value)
        {
            SetValue(ValueProperty, Math.Max(Minimum, Math.Min(Maximum, value)));
            Scroll?.Invoke(this, new ScrollEventArgs());
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        /// <summary>
        /// The script is written to the console instead of being run, unlike Silverlight, where
        /// Eval runs it in the browser and returns its result.
        /// </summary>
        public void Eval(string code) => Console.WriteLine(code);
    }
}

namespace System.ServiceModel.Web
{
    public sealed class WebGetAttribute : Attribute { }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        protected WebContextBase() { Current = this; }
        public static WebContextBase Current { get; private set; }
    }
}
