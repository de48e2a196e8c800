/*
 * Tests for the registration view models: the input filters and survey data, form submission
 * against the in-process servers, and the failure view's try-again command. The constructor parses
 * the launch arguments first. Form builds a filled-in view model aimed at the loopback
 * registration path. The last test catches what the command publishes by subscribing to the static
 * mediator around the call.
 */
using System;
using System.Linq;
using Intuit.Dalvevik.Ttd.Views.EventManagerBase;
using Intuit.Dalvevik.Ttd.Views.Native.Registration.ViewModel;
using Xunit;

namespace Intuit.Dalvevik.Ttd.Views.Tests
{
    public class RegistrationTests
    {
        public RegistrationTests()
        {
            // xUnit makes a new instance of the class for each test, so the launch arguments are
            // parsed again before every test.
            TestLaunch.Parse();
        }

        private static RegistrationViewModel Form(string email)
        {
            // Reading BaseUrl starts the in-process servers on first use, so Submit talks to a
            // live loopback endpoint.
            return new RegistrationViewModel(TestServers.BaseUrl + "/registration")
            {
                FirstName = "Ann", LastName = "Lee", Address = "1 Main St", City = "Ottawa", Province = "ON",
                Country = "CA", PostalCode = "k1a0b1", Email = email
            };
        }

        [Fact]
        public void InputFiltersAndSurveyIds()
        {
            // A leading zero is accepted and a letter is rejected, so the check is on the
            // characters and not on the numeric value.
            Assert.True(ValidationHelper.IsNumberText("0123"));
            Assert.False(ValidationHelper.IsNumberText("1a"));
            Assert.True(ValidationHelper.IsAlphaNumericText("K1A0B1"));
            // One hyphen is enough to reject text that is otherwise letters and digits.
            Assert.False(ValidationHelper.IsAlphaNumericText("K1A-"));

            var survey = new PossibleSurveys(new Native.Dialogs.LocaleManager()).RetailSurveyPersonal;
            Assert.Equal("350", survey.Id);
            Assert.Equal(new[] { "3701", "3702" }, survey.Questions.Select(q => q.Id));
            Assert.Equal(new[] { 7, 13 }, survey.Questions.Select(q => q.Answers.Count));
            Assert.Equal("Other", survey.Questions[1].Answers["12524"]);
        }

        [Fact]
        public void SubmissionIsRegisteredOnlyWhenTheServerAcceptsTheForm()
        {
            var form = Form("ann@example.org");
            bool? completed = null;
            // completed stays null unless the event fires, and Assert.True on a null bool? fails,
            // so the event has to have fired with true.
            form.RegistrationCompleted += result => completed = result;
            // Answers are keyed by question id and hold an answer id.
            form.SurveyAnswers["3701"] = "12502";

            Assert.True(form.Submit());
            Assert.True(completed);
            Assert.StartsWith("REG-", form.RegistrationId);
            // The malformed email makes Submit return false; only the return value is checked
            // here.
            Assert.False(Form("not-an-address").Submit());
        }

        [Fact]
        public void TryAgainAsksTheControllerToGoBack()
        {
            // The key ApplicationController subscribes its back handler under.
            const string NavigateBack = "Intuit.Dalvevik.Ttd.Views.EventManagerBase.Mediator.Events.Navigate.NavigateBack";
            int heard = 0;
            EventHandler handler = (s, e) => heard++;
            // The handler is subscribed before Execute and removed right after, so heard counts
            // only this one command's publish.
            EventManager.EventMediator.Subscribe(NavigateBack, handler);
            new RegistrationFailureViewModel().TryAgainCommand.Execute(null);
            EventManager.EventMediator.Unsubscribe(NavigateBack, handler);
            Assert.Equal(1, heard);
        }
    }
}
