/*
 * Checks the two embedded-web dialog view models: activation must stay unactivated while its page
 * pulls launch data through the shell bridge, and the purchase model must answer a list of fields
 * with a JSON object. xUnit builds a new instance for each test, so the constructor re-parses the
 * launch arguments before every test and each view model reads the launch values the assertions
 * expect.
 */
using System.Collections.Generic;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.Dalvevik.Ttd.Views.Native.Dialogs.ViewModel;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class ActivationAndPurchaseTests
    {
        public ActivationAndPurchaseTests()
        {
            TestLaunch.Parse(TestServers.ForwardLinkArguments());
        }

        [Fact]
        public void ActivationStaysOffWhileThePageGetsItsData()
        {
            var activation = new ActivationViewModel(TestServers.BaseUrl + "/activation?_embeddedShell=true&locale=en-CA");
            var shell = new NativeInteractionDelegate("test");
            // Sends each data request from the page to the activation model, which answers with
            // only the keys the request lists.
            shell.SetGetDataDelegate(request => activation.ActivationGetData(((Data)request.payload).dataList));
            bool closed = false;
            // Only CLOSE_WINDOW is registered. The closed flag shows that the payload's done value
            // reached the handler, and any other action name makes doAction return false.
            shell.SetDoActionDelegates(new Dictionary<string, System.Action<Dictionary<string, object>>> { { "CLOSE_WINDOW", payload => closed = (bool)payload["done"] } });
            var page = new AsyncBoundObject(shell);

            // Even with true passed here, ProductActivated must still be false afterwards.
            activation.CheckEntitledProductActivationsDetails(true);

            Assert.False(activation.ProductActivated);
            Assert.Equal("{\"taxYear\":\"2023\",\"license\":\"LIC-1\"}", page.getData("{\"payload\":{\"dataList\":[\"taxYear\",\"license\"]}}"));
            Assert.True(page.doAction("CLOSE_WINDOW", "{\"done\":true}") && closed);
            Assert.False(page.doAction("UNKNOWN", ""));
        }

        [Fact]
        public void PurchasePageGetsTheRequestedFieldsAsJson()
        {
            var purchase = new ECommerceViewModel(TestServers.BaseUrl + "/purchase?_embeddedShell=true&locale=en-CA&flow=upgrade");

            Assert.Equal("{\"taxYear\":\"2023\",\"platform\":\"Windows\",\"returnID\":null}",
                purchase.ECommerceGetData(new List<string> { "taxYear", "platform", "returnID" }));
        }
    }
}
