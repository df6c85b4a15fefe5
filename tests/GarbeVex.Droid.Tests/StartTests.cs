using Android.Webkit;
using AndroidStandIn;
using Gardaria.GarbeVex.Droid;
using Xunit;

namespace GarbeVex.Droid.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainActivityStartsOnTheHomePage()
        {
            var data = Path.Combine(Path.GetTempPath(), "garbevex-" + Guid.NewGuid().ToString("N"));
            try
            {
                Device.Start(typeof(MainActivity), data);
                MainThread.Pump();
                Assert.Empty(Device.Errors);
                var web = Find<WebView>(Device.Top.ContentView);
                Assert.NotNull(web);
                Assert.Contains("Veterinary Dictionary", web.Html);
            }
            finally
            {
                Device.Stop();
                Directory.Delete(data, true);
            }
        }

        static T Find<T>(Android.Views.View view) where T : Android.Views.View
        {
            if (view is T found)
                return found;
            if (view is Android.Views.ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    if (Find<T>(group.GetChildAt(i)) is T inner)
                        return inner;
                }
            }
            return null;
        }
    }
}
