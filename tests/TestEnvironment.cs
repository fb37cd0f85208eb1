using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using FentetraApi;
using Fentetra.Service;
using Fentetra.WinMobile.Util;
using Microsoft.Win32;
using Xunit;

// The forms share one display and the program keeps static state (cache, registry, Common).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentetra.Tests
{
    /// <summary>
    /// Starts the stand-in forecast server once for the run, points the program at it (API and
    /// maps), and keeps the program's machine registry in a folder of the run's own.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly ApiServer Server;

        static TestEnvironment()
        {
            // Windows Forms opens the display first and keeps it for the run: the drawing library
            // opens and closes connections of its own, and when the last client leaves, the X
            // server resets, which can refuse the display to a form opened just then.
            Application.DoEvents();
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "fentetra-tests-" + Guid.NewGuid().ToString("N")));
            string folder = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location);
            Server = new ApiServer(Path.Combine(folder, "data.json"), 0);
            Server.Start();
            Environment.SetEnvironmentVariable("FENTETRA_API_URL", string.Format("http://127.0.0.1:{0}/int/jsonapi.php", Server.Port));
            Environment.SetEnvironmentVariable("http_proxy", string.Format("http://127.0.0.1:{0}", Server.Port));
        }

        /// <summary>
        /// Empties the cache and the program's settings, as on a new phone.
        /// </summary>
        public static void Reset()
        {
            Cache.Clear();
            Registry.LocalMachine.DeleteSubKeyTree(RegistryUtil.KeyName, false);
        }

        /// <summary>
        /// Calls a form's own (private) method, such as an event handler, as the form would.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static T Get<T>(object target, string member)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = target.GetType().GetField(member, flags);
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(member, flags).GetValue(target, null));
        }

        public static void Press(Form form, Keys key)
        {
            Call(form, "TouchGuiForm_KeyUp", form, new KeyEventArgs(key));
        }
    }
}
