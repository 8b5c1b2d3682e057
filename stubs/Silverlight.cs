// Stand-in for the Silverlight 5 runtime (System.Windows): the application, LoadComponent reading the embedded
// .xaml, dependency properties, bindings, and plain elements (no layout, no drawing).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Windows;

public class Application
{
    public Application() { Current = this; }
    public static Application Current { get; private set; }
    public event EventHandler<StartupEventArgs> Startup;
    public event EventHandler Exit;
    public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
    public UIElement RootVisual { get; set; }
    public IList ApplicationLifetimeObjects { get; } = new List<object>();

    // What the plug-in calls to start and end the application.
    public void Start() => Startup?.Invoke(this, new StartupEventArgs());
    public void End() => Exit?.Invoke(this, EventArgs.Empty);

    internal bool Handle(Exception exception)
    {
        ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
        UnhandledException?.Invoke(this, args);
        return args.Handled;
    }

    // Reads "/A;component/P.xaml", embedded as "A.P.xaml"; property elements (Application.Resources) are skipped.
    public static void LoadComponent(object component, Uri resourceLocator)
    {
        string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
        using Stream stream = component.GetType().Assembly.GetManifestResourceStream(parts[0] + "." + parts[1].Replace('/', '.'));
        Load(component, XDocument.Load(stream).Root);
    }

    private static void Load(object parent, XElement element)
    {
        foreach (XElement e in element.Elements().Where(e => !e.Name.LocalName.Contains('.')))
        {
            string ns = e.Name.NamespaceName;
            string[] namespaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : new[] { "System.Windows.Controls", "System.Windows" };
            Type type = namespaces.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n + "." + e.Name.LocalName))).First(t => t != null);
            FrameworkElement child = (FrameworkElement)Activator.CreateInstance(type);
            // Only x:Name is read from each element and other attributes are not applied, whereas
            // Silverlight's XAML loader sets them all.
            child.Name = (string)e.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml"));
            ((FrameworkElement)parent).AddChild(child);
            Load(child, e);
        }
    }
}

public sealed class StartupEventArgs : EventArgs { }

public sealed class ApplicationUnhandledExceptionEventArgs : EventArgs
{
    public Exception ExceptionObject { get; set; }
    public bool Handled { get; set; }
}

public sealed class Deployment
{
    public static Deployment Current { get; } = new Deployment();
    public Threading.Dispatcher Dispatcher { get; } = new Threading.Dispatcher();
}

public class DependencyObject
{
    private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
    private readonly Dictionary<DependencyProperty, Action> bindings = new Dictionary<DependencyProperty, Action>();

    public object GetValue(DependencyProperty dp) => values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;

    public void SetValue(DependencyProperty dp, object value)
    {
        values[dp] = value;
        // The callback runs on every set, whether or not the value is equal, and its arguments
        // carry no OldValue; Silverlight calls it only when the effective value changes.
        dp.Callback?.Invoke(this, new DependencyPropertyChangedEventArgs { NewValue = value });
    }

    public void ClearValue(DependencyProperty dp)
    {
        if (bindings.Remove(dp, out Action unbind)) unbind();
        // Clearing raises no callback here, even when the value falls back to its default;
        // Silverlight reports that change.
        values.Remove(dp);
    }

    // Follows the dotted path from the source, through each INotifyPropertyChanged on the way.
    public void SetBinding(DependencyProperty dp, Data.Binding binding)
    {
        List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        PropertyChangedEventHandler update = null;
        Action unbind = () => { watched.ForEach(w => w.PropertyChanged -= update); watched.Clear(); };
        update = (sender, e) =>
        {
            unbind();
            object value = binding.Source;
            foreach (string name in binding.Path.Split('.'))
            {
                if (value is INotifyPropertyChanged notifier) { notifier.PropertyChanged += update; watched.Add(notifier); }
                value = value.GetType().GetProperty(name).GetValue(value);
            }
            if (binding.Converter != null) value = binding.Converter.Convert(value, dp.DefaultValue.GetType(), null, null);
            SetValue(dp, Convert.ChangeType(value, dp.DefaultValue.GetType()));
        };
        ClearValue(dp);
        bindings[dp] = unbind;
        update(null, null);
    }
}

public sealed class DependencyProperty
{
    internal object DefaultValue;
    internal PropertyChangedCallback Callback;

    public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) =>
        new DependencyProperty { DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null, Callback = typeMetadata?.Callback };

    public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) =>
        Register(name, propertyType, ownerType, defaultMetadata);
}

public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

public class PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
{
    internal PropertyChangedCallback Callback = propertyChangedCallback;
}

public sealed class DependencyPropertyChangedEventArgs
{
    public object NewValue { get; set; }
}

public readonly record struct Size(double Width, double Height);

public sealed class SizeChangedEventArgs : EventArgs { }

public class UIElement : DependencyObject { }

public class FrameworkElement : UIElement
{
    public string Name { get; set; }
    public DependencyObject Parent { get; private set; }
    public List<FrameworkElement> VisualChildren { get; } = new List<FrameworkElement>();
    public Size RenderSize { get; private set; }
    public event EventHandler<SizeChangedEventArgs> SizeChanged;

    // What the host calls when it lays the element out at a new size.
    public void Resize(double width, double height)
    {
        RenderSize = new Size(width, height);
        SizeChanged?.Invoke(this, new SizeChangedEventArgs());
    }

    internal void AddChild(FrameworkElement child)
    {
        child.Parent = this;
        VisualChildren.Add(child);
    }

    public object FindName(string name) => Name == name ? this : VisualChildren.Select(c => c.FindName(name)).FirstOrDefault(c => c != null);
}
