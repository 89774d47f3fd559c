/*
 * Drives the lock screens end to end: choosing a pin, password or pattern, storing it in the saved
 * properties, and asking for it at the next launch. The helpers at the top reach named controls
 * through FindByName and wrap every access in Run, so each test reads as a series of user actions.
 * Unlock seeds PasswordType and PasswordValue before Launch, so the app starts on the page that
 * asks for that lock. The tests then check the message label, the saved properties and which page
 * has become MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using FaulandCc.XF.GesturePatternView;
using PriteTo.Views;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class LockTests
    {
        /// <summary>
        /// Setting Text alone is enough for the pages to check the value; the unlock tests assert
        /// results right after Enter, with no Done tap.
        /// </summary>
        static void Enter(Page page, string text) => Run(() => page.FindByName<Entry>("EntryPin").Text = text);
        static void Done(Page page) => Run(() => page.FindByName<Button>("BtnDone").SendClicked());
        /// <summary>
        /// LabelEnterPin carries both prompts and errors on the create pages and on the unlock page
        /// alike.
        /// </summary>
        static string Message(Page page) => Run(() => page.FindByName<Label>("LabelEnterPin").Text);

        /// <summary>The finger goes over the points (numbered 1 to 9, row by row), then lifts.</summary>
        static void Draw(Page page, string points) => Run(() =>
        {
            // Each character becomes a zero-based index that SendTouch takes as row index / 3 and
            // column index % 3; for example '6' gives 5, so row 1, column 2. Points are touched in
            // order, so "1236" runs along the top row and then down to the middle of the right
            // column.
            var view = page.FindByName<GesturePatternView>("MyGesturePatternView");
            foreach (var point in points.Select(c => c - '1'))
                view.SendTouch(point / 3, point % 3);
            // The release ends the stroke, and every test checks the page only after it.
            view.SendRelease();
        });

        static Page Unlock(string type, string value)
        {
            // The properties are set inside the Launch callback so they are in place when the app
            // picks its first page.
            Launch(() => AndroidDevice.SavedProperties = new Dictionary<string, object> { ["PasswordType"] = type, ["PasswordValue"] = value });
            return Run(() => Application.Current.MainPage);
        }

        [Fact]
        public void PinIsSetUpFromTheMenuAndAskedForAfterARelaunch()
        {
            var main = LaunchMain();
            // The Lock label opens LockChooser; picker index 0 leads to CreatePin here, and index
            // 2 leads to CreatePattern in the next test.
            Tap(Run(() => Label(main.Flyout, "Lock")));
            var chooser = Run(() => Assert.IsType<LockChooser>(Top));
            Run(() => chooser.FindByName<Picker>("picker").SelectedIndex = 0);
            var pin = Run(() => Assert.IsType<CreatePin>(Top));
            Enter(pin, "1234");
            Done(pin);
            // The first Done keeps the same page and only changes its prompt; the value is saved
            // once the confirmation matches.
            Assert.Equal("Confirm your pin.", Message(pin));
            Enter(pin, "1234");
            Done(pin);
            Assert.Equal("pin", Saved("PasswordType"));
            Assert.Equal("1234", Saved("PasswordValue"));
            // A new MainPage instance replaces the one from launch, so the old main reference no
            // longer points at the shown page.
            Assert.NotSame(main, Run(() => Assert.IsType<MainPage>(Application.Current.MainPage)));

            // After the pause and relaunch, the saved pin makes CreatePin the first page.
            AndroidDevice.Pause();
            AndroidDevice.LaunchApp(AppAssembly);
            Assert.IsType<CreatePin>(Run(() => Application.Current.MainPage));
        }

        [Fact]
        public void CancelClosesTheSetupPageAndTheBackArrowTheChooser()
        {
            LaunchMain();
            // The chooser is pushed as a modal on its own, so cancel and back start from a known
            // stack.
            var chooser = new LockChooser();
            Run(() => Application.Current.MainPage.Navigation.PushModalAsync(chooser));
            Run(() => chooser.FindByName<Picker>("picker").SelectedIndex = 2);
            var pattern = Run(() => Assert.IsType<CreatePattern>(Top));
            // Cancel pops only the setup page and leaves the chooser on top; the arrow then closes
            // the chooser too.
            Run(() => pattern.FindByName<Button>("BtnCancel").SendClicked());
            Assert.Same(chooser, Run(() => Top));
            Tap(Run(() => chooser.FindByName<Image>("imgarrow")));
            Assert.IsType<MainPage>(Run(() => Top));
        }

        [Theory]
        [InlineData(typeof(CreatePin), "Pin", "pin")]
        [InlineData(typeof(CreatePassword), "Password", "password")]
        public void EntryTakesFourToTwelveCharactersAndAMatchingConfirmation(Type type, string name, string word)
        {
            Launch();
            // The constructor gets its true argument through reflection, so one test covers both
            // page types; messages are compared character for character.
            var page = Run(() => (Page)Activator.CreateInstance(type, new object[] { true }));
            var done = Run(() => page.FindByName<Button>("BtnDone"));
            // 3 characters is below the minimum and 13 is above the maximum, and both keep BtnDone
            // disabled; 12, the upper bound, enables it.
            Enter(page, "123");
            Assert.Equal(name + " must be aleast 4 digits", Message(page));
            Assert.False(done.IsEnabled);
            Enter(page, "1234567890123");
            Assert.Equal(name + " must be fewer than 13 digits", Message(page));
            Assert.False(done.IsEnabled);
            Enter(page, "123456789012");
            Assert.True(done.IsEnabled);
            Done(page);
            // The confirmation differs only in its last digit, which is enough for the mismatch
            // message and leaves PasswordType unsaved.
            Enter(page, "123456789013");
            Done(page);
            Assert.Equal("Confirm " + word + " does not match.", Message(page));
            Assert.Null(Saved("PasswordType"));
        }

        [Fact]
        public void PatternIsDrawnTwiceAndStored()
        {
            Launch();
            var page = Run(() => new CreatePattern(true));
            // 1239 differs from 1236 only in the last point, so the confirmation fails. The third
            // draw repeats 1236 and is taken as the confirmation without starting over, and it is
            // stored as its point digits.
            Draw(page, "1236");
            Done(page);
            Draw(page, "1239");
            Done(page);
            Assert.Equal("Confirm pattern does not match.", Message(page));
            Draw(page, "1236");
            Done(page);
            Assert.Equal("1236", Saved("PasswordValue"));
            Assert.Equal("pattern", Saved("PasswordType"));
        }

        [Fact]
        public void SavedPasswordIsAskedForAtStart()
        {
            var page = Unlock("password", "secret1");
            // The forgot label only raises a toast and leaves the page as it is.
            Tap(Run(() => page.FindByName<Label>("LabelForgotPassword")));
            Assert.StartsWith("Please uninstall the application", AndroidDevice.Toasts.Single());
            Enter(page, "secret1");
            Assert.IsType<MainPage>(Run(() => Application.Current.MainPage));
        }

        [Theory]
        [InlineData("pin", "Wrong pin")]
        [InlineData("password", "Wrong password")]
        [InlineData("pattern", "Wrong pattern")]
        public void WrongEntryIsNamedAndCleared(string type, string message)
        {
            // All three types share the stored value 2589. For the pattern, the 3-point stroke 258
            // already gets the wrong message, and 2586 has the right length but a wrong last
            // point.
            var page = Unlock(type, "2589");
            if (type == "pattern")
            {
                Draw(page, "258");
                Assert.Equal(message, Message(page));
                Draw(page, "2586");
                // The pattern view's value is emptied after a wrong draw, just as the Entry text
                // is for pin and password.
                Assert.Equal("", Run(() => page.FindByName<GesturePatternView>("MyGesturePatternView").GesturePatternValue));
            }
            else
            {
                Enter(page, "2586");
                Assert.Equal("", Run(() => page.FindByName<Entry>("EntryPin").Text));
            }
            Assert.Equal(message, Message(page));
            Assert.IsNotType<MainPage>(Run(() => Application.Current.MainPage));
        }

        [Fact]
        public void BackArrowOfTheUnlockPageClosesTheApp()
        {
            var page = Unlock("pin", "2589");
            // On the unlock page the arrow finishes the activity instead of returning to an
            // earlier page.
            Tap(Run(() => page.FindByName<Image>("imgarrow")));
            Assert.True(AndroidDevice.Current.IsFinishing);
        }
    }
}
