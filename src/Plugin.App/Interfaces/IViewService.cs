/*
 * Shows the configuration through a POS view manager, or shows the widget.
 */
using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        void ShowConfiguration(IViewManager viewManager);

        void ShowWidget();
    }
}
