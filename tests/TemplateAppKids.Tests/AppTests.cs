/*
 * Drives the app end to end through Phone.Phone: each test builds a fresh phone, which installs
 * Device's platform services and creates the App, then pumps the main-thread queue with RunUntil
 * or taps buttons with Type, and checks the text from Screen or what was written to the console.
 * Tests run one at a time because the phone sets static Device state and one test replaces
 * Console.Out. The YouTube test hosts the local server on a free port and sets
 * YOUTUBE_VIDEO_INFO_URL to it before building the page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TemplateAppKids.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Pumps queued main-thread work until MainPage replaces the loading page, giving up after
        /// 10 seconds so a stuck app fails on the asserts instead of hanging.
        /// </summary>
        static Phone.Phone Started(Phone.Phone phone)
        {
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
            Started(phone);
            // The switch must take at least 4.8 s of pumped time and finish before Started's 10 s
            // cutoff.
            Assert.InRange(clock.Elapsed.TotalSeconds, 4.8, 10);
            // Precision 3 rounds both values to three decimals, so tiny animation rounding around
            // 0.8 still passes.
            Assert.Equal(0.8, splash.Scale, 3);
            Assert.False(splash.IsVisible);
            Assert.StartsWith("MainPage\n  player video_1.mp4 Playing", phone.Screen());
        }

        [Fact]
        public void PlayPausePausesThenResumes()
        {
            var phone = Started(new Phone.Phone());
            // The middle button toggles the player: the first tap pauses it, the second resumes
            // it.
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
            var phone = Started(new Phone.Phone());
            var output = new StringWriter();
            // Captures the console so the line CrossMTAdmob writes when showing an interstitial
            // can be counted.
            Console.SetOut(output);
            phone.Type("tap " + button);
            Assert.Matches(@"player video_[123]\.mp4 Playing", phone.Screen());
            Assert.Single(output.ToString().Split('\n'), line => line == "interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID shown, family policies: True");
        }

        [Fact]
        public void NextRandomVideoIsOneToThreeAndReachesEach()
        {
            // The phone is built only to install Device's platform services before MainPage is
            // constructed.
            new Phone.Phone();
            var page = new MainPage();
            // After 300 draws, Distinct then OrderBy must give exactly 1, 2 and 3, so any other
            // value, or one never drawn, fails.
            Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 300).Select(_ => page.getNextRandomVideo()).Distinct().OrderBy(v => v));
        }

        [Fact]
        public void GetYouTubeUrlReturnsTheFirstStreamAndThrowsForAnUnknownClip()
        {
            // Binding port 0 lets the OS pick a free port, which is released at once for the
            // server to take.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            new Thread(() => YouTube.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            // Waits up to 5 s for the server to listen, so the first request does not race its
            // start.
            SpinWait.SpinUntil(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(listening => listening.Port == port), 5000);
            Environment.SetEnvironmentVariable("YOUTUBE_VIDEO_INFO_URL", $"http://127.0.0.1:{port}/get_video_info?video_id=");
            new Phone.Phone();
            var page = new MainPage();
            Assert.Equal("https://streams.invalid/kids01/360.mp4", page.GetYouTubeUrl("kids01"));
            // The server answers status=fail for an unknown id, and any ArgumentException or
            // subclass passes.
            Assert.ThrowsAny<ArgumentException>(() => page.GetYouTubeUrl("unknown"));
        }
    }
}
