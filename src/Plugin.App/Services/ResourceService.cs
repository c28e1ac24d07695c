/*
 * Loads theme resources as soon as it is constructed. Both URIs point into the shared WPF styles
 * assembly, and IsDarkTheme is fixed to false, so the light theme applies.
 */
using System.Windows;

namespace Plugin.App.Services{
    public class ResourceService : Sdk.Wpf.Services.ResourceService{
        protected override string DarkThemeUri => "/Plugin.Sdk.V8.Wpf;component/Styles/theme.colors.dark.xaml";

        protected override string LightThemeUri => "/Plugin.Sdk.V8.Wpf;component/Styles/theme.colors.light.xaml";
        
        public ResourceService()
        {
            Load();
        }

        protected override bool IsDarkTheme => false;
    }
}
