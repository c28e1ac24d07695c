namespace Plugin.App.Wpf.Resources.Localization;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Notification {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal Notification() {
    }
    
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("Plugin.App.Wpf.Resources.Localization.Notification", typeof(Notification).Assembly);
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
    
    public static string SuccessTitleAddedProductToStopList {
        get {
            return ResourceManager.GetString("SuccessTitleAddedProductToStopList", resourceCulture);
        }
    }
    
    public static string SuccessMessageAddedProductToStopList {
        get {
            return ResourceManager.GetString("SuccessMessageAddedProductToStopList", resourceCulture);
        }
    }
    
    public static string FailTitleAddedProductToStopList {
        get {
            return ResourceManager.GetString("FailTitleAddedProductToStopList", resourceCulture);
        }
    }
    
    public static string FailMessageAddedProductToStopList {
        get {
            return ResourceManager.GetString("FailMessageAddedProductToStopList", resourceCulture);
        }
    }
}
