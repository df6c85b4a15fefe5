// Stand-in for the Java interop types of Mono.Android (Java.Lang, Java.Util, Java.Interop) that the apps call.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.Util
{
    public partial class Locale : Java.Lang.Object
    {
        private readonly string _name;

        private Locale(string name)
        {
            _name = name;
        }

        // The device's locale is the machine's culture, written the Java way (en_US).
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.Name.Replace("-", "_"));

        public override string ToString() => _name;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public partial class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public partial class GeneratedEnumAttribute : Attribute
    {
    }

    public partial class RaiseThrowableEventArgs : EventArgs
    {
        public Exception Exception { get; }
    }
}

namespace Org.Apache.Http.Client
{
    // Only the namespace is imported by the apps; this type keeps it present.
    public partial interface IHttpClient
    {
    }
}
