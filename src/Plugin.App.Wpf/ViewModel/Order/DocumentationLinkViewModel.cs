/*
 * Card showing the documentation link and information text from Setting, with a QR code of the
 * link. Back returns to the order card.
 */
using System.Reactive;
using System.Windows.Media;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.Extension;
using Plugin.App.Wpf.Resources.Localization;
using ReactiveUI;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public class DocumentationLinkViewModel : BaseCardViewModel
{
    public string Link => Setting.LinkQrCode;

    public string Information => Setting.InformationQrCode;

    public DrawingImage QrCode { get; }

    public ReactiveCommand<Unit, Unit> BackCommand { get; }

    public DocumentationLinkViewModel(IOrderService orderService, EntityPluginViewEvent<IDeliveryOrder> viewEvent) : base(orderService, viewEvent)
    {
        // The image is built once, at 72 units per module. Link reads Setting on every access, so
        // a later change to LinkQrCode updates Link but not QrCode.
        QrCode = Setting.LinkQrCode.GetQrCode(72);

        BackCommand = CreateNavigateCommand(OrderViewState.Order);
    }
}
