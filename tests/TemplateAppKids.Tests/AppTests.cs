using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TemplateAppKids.Tests
{
    public class AppTests
    {
        static Phone.Phone Started()
        {
            var phone = new Phone.Phone();
            var clock = Stopwatch.StartNew();
            phone.RunUntil(() => phone.App.MainPage is MainPage || clock.Elapsed.TotalSeconds > 10);
            return phone;
        }

        [Fact]
        public void LoadingPageShrinksTheLogoThenGivesWayToMainPage()
        {
            var phone = new Phone.Phone();
            var splash = phone.App.MainPage.FindByName<Image>("splashImage");
            var clock = Stopwatch.StartNew();
            phone.RunUntil(() => phone.App.MainPage is MainPage || clock.Elapsed.TotalSeconds > 10);
            Assert.InRange(clock.Elapsed.TotalSeconds, 4.8, 10);
            Assert.Equal(0.8, splash.Scale, 3);
            Assert.False(splash.IsVisible);
            Assert.StartsWith("MainPage\n  player video_1.mp4 Playing", phone.Screen());
        }

        [Fact]
        public void PlayPausePausesThenResumes()
        {
            var phone = Started();
            phone.Type("tap video_2");
            Assert.Contains("player video_1.mp4 Paused", phone.Screen());
            phone.Type("tap video_2");
            Assert.Contains("player video_1.mp4 Playing", phone.Screen());
        }

        [Theory]
        [InlineData("video_1")]
        [InlineData("video_3")]
        public void PreviousAndNextPlayAClipAndShowAFamilyInterstitial(string button)
        {
            var phone = Started();
            var output = new StringWriter();
            Console.SetOut(output);
            phone.Type("tap " + button);
            Assert.Matches(@"player video_[123]\.mp4 Playing", phone.Screen());
            Assert.Single(output.ToString().Split('\n'), line => line == "interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID shown, family policies: True");
        }

        [Fact]
        public void NextRandomVideoIsOneToThreeAndReachesEach()
        {
            new Phone.Phone();
            var page = new MainPage();
            Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 300).Select(_ => page.getNextRandomVideo()).Distinct().OrderBy(v => v));
        }
    }
}
