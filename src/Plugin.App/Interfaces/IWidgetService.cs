/*
 * Starts and stops the widget; the plug-in's constructor starts it.
 */
namespace Plugin.App.Interfaces
{
    public interface IWidgetService
    {
        void Start();

        void Stop();
    }
}
