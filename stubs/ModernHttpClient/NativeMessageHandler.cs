// Stand-in for ModernHttpClient's NativeMessageHandler (the platforms' native HTTP stacks):
// it hands every request on to the framework's HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    /// <summary>
    /// The native HTTP stack's handler; here the framework's handler does the work.
    /// </summary>
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
