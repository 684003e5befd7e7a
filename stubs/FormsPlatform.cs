// Stand-in for Xamarin.Forms.Platform.Android: it draws nothing. Forms.Init gives Xamarin.Forms
// the platform services it needs to run and registers the renderers that ExportRenderer names.
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, PlatformServices>();
            DependencyService.RegisterSingleton(DispatchProxy.Create<ISystemResourcesProvider, PlatformServices>());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    // Answers IPlatformServices, ISystemResourcesProvider and the image cache's IIsolatedStorageFile; what it doesn't name gets the default value.
    public class PlatformServices : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args)
        {
            switch (method.Name)
            {
                case "get_RuntimePlatform": return Device.Android;
                // Runs the action at once on the calling thread, unlike Android, which posts it to
                // the UI thread's queue.
                case "BeginInvokeOnMainThread": ((Action)args[0])(); return null;
                case "GetAssemblies": return AppDomain.CurrentDomain.GetAssemblies();
                case "GetSystemResources": return new ResourceDictionary();
                case "GetUserStoreForApplication": return Create<IIsolatedStorageFile, PlatformServices>();
                case "GetDirectoryExistsAsync": return Task.FromResult(true);
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Only sets Application.Current; the real LoadApplication also builds and shows the native
        /// views.
        /// </summary>
        protected void LoadApplication(Application application) => Application.Current = application;
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        Context Context { get; set; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element { public TElement NewElement { get; set; } }

    public class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View
    {
        public Context Context { get; set; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView> { NewElement = Element });
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        protected virtual void OnDraw(Canvas canvas) { }
    }

    public static class Platform
    {
        // The renderer that ExportRenderer registered for the element, or null when there is none.
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element);
            if (renderer == null) return null;
            renderer.Context = context;
            renderer.SetElement(element);
            return renderer;
        }
    }
}
