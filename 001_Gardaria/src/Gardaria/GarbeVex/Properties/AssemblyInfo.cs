using Xamarin.Forms.Xaml;

// Every page and control of the app is compiled from its XAML at build time (XamlC).
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
