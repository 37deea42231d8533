using System.Windows;
using System.Windows.Input;

namespace MelviVik.CommonControls.UI.ItemsSelection
{
    public static class ComboBoxRevitAttachedBehaviors
    {
        /// <summary>
        /// Attached property set in XAML; the command runs when the element loads.
        /// </summary>
        public static DependencyProperty LoadedCommandProperty =
                DependencyProperty.RegisterAttached("LoadedCommand", typeof(ICommand),
                typeof(ComboBoxRevitAttachedBehaviors), new PropertyMetadata(null, OnLoadedCommandChanged));

        static void OnLoadedCommandChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not FrameworkElement have no Loaded event and are ignored.
            var target = depObj as FrameworkElement;

            if (target != null && e.NewValue is ICommand)
            {
                // One Loaded handler per element runs the command set last, on every Loaded
                // event, which can fire more than once. It receives the element itself as the
                // parameter.
                target.Loaded -= OnLoaded;
                target.Loaded += OnLoaded;
            }
        }   

        static void OnLoaded(object sender, RoutedEventArgs args)
        {
            GetLoadedCommand((DependencyObject)sender)?.Execute(sender);
        }

        public static ICommand GetLoadedCommand(DependencyObject depObj)
        {
            return (ICommand)depObj.GetValue(LoadedCommandProperty); 
        }

        public static void SetLoadedCommand(DependencyObject depObj, ICommand value)
        { 
            depObj.SetValue(LoadedCommandProperty, value); 
        }
    }
}
