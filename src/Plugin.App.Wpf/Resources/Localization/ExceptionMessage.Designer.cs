namespace Plugin.App.Wpf.Resources.Localization;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class ExceptionMessage {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal ExceptionMessage() {
    }
    
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("Plugin.App.Wpf.Resources.Localization.ExceptionMessage", typeof(ExceptionMessage).Assembly);
            }
            return resourceMan;
        }
    }
    
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    public static string AddProductToStopList {
        get {
            return ResourceManager.GetString("AddProductToStopList", resourceCulture);
        }
    }
}
