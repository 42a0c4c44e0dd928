/*
 * Runs the version check against a one-shot HTTP listener on the loopback address, whose prefix is
 * put in DEVTOOLS_VERSION_URL before the Client is created. Creating the Client starts the check
 * off the test thread, so WaitFor polls the log or the root menu for up to 10 seconds. A newer
 * version is added to each root item's description and gets its own link item. An equal version,
 * an error status, a body that is not a version, or an unreachable server is only logged.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Renbedor.DevTools.Classes;
using Xunit;

namespace DevTools.Tests
{
	public class UpdateTests : ClientTest
	{
		private string _query;

		/// <summary>
		/// Answers the version check once from a listener on this machine.
		/// </summary>
		private void Serve(int status, string body)
		{
			// Port 0 lets the system pick a free port. The port is stopped right away so that
			// HttpListener can bind the same one.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var prefix = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/version/";
			port.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Task.Run(() =>
			{
				// Only one request is answered, and then the listener is stopped, so each Client
				// needs its own Serve.
				var context = listener.GetContext();
				_query = context.Request.Url.Query;
				context.Response.StatusCode = status;
				var bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
				listener.Stop();
			});
			Environment.SetEnvironmentVariable("DEVTOOLS_VERSION_URL", prefix);
		}

		private void WaitFor(Func<bool> done)
		{
			for (var clock = Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < 10000;)
				Thread.Sleep(20);
			Assert.True(done());
		}

		private bool HasUpdateItem() => Client.DevTools.ToList().Any(item => item.Label == "Get Latest Version at NexusMods");

		[Fact]
		public void ANewerVersionIsAnnouncedOnEveryRootItemWithALinkToIt()
		{
			Serve(200, "1.2.0");
			WaitFor(HasUpdateItem);
			// The running version is sent to the server as the current query parameter.
			Assert.Equal("?current=1.1.0", _query);
			Assert.Contains("[INFO] There's a new version of Renbedor's DevTools available: 1.2.0", Log);
			Assert.All(Client.DevTools, item => Assert.Equal("A new version is available (1.2.0)", item.Description));
		}

		[Fact]
		public void TheSameVersionIsLoggedAsUpToDateAndChangesNothing()
		{
			// A trailing newline in the body still counts as the same version.
			Serve(200, "1.1.0\n");
			// Reading Client creates it, and creating it starts the check.
			Assert.NotNull(Client);
			WaitFor(() => Log.Contains("[INFO] Renbedor's DevTools is up to date (Current: 1.1.0, Latest: 1.1.0)"));
			Assert.False(HasUpdateItem());
			Assert.All(Client.DevTools, item => Assert.Equal("", item.Description));
		}

		[Fact]
		public void AnAnswerThatIsNotAVersionOrNoServerIsOnlyLogged()
		{
			Serve(500, "1.2.0");
			Assert.NotNull(Client);
			WaitFor(() => Log.Contains("[INFO] Received 500 InternalServerError from server, could not check latest version at this time."));

			Serve(200, "<html>1.2.0</html>");
			// Each new Client runs its own check. A 200 answer whose body is not a bare version is
			// treated as a failure.
			new Client();
			WaitFor(() => Log.Contains("[INFO] Received 200 OK from server, could not check latest version at this time."));

			Environment.SetEnvironmentVariable("DEVTOOLS_VERSION_URL", "http://127.0.0.1:9/");
			new Client();
			WaitFor(() => Log.Contains("[ERROR] Failed to check latest devtools version."));
			Assert.False(HasUpdateItem());
		}

		[Fact]
		public void TheLinkItemsLogAMissingUrlOpenerAndTheMenuGoesOn()
		{
			Serve(200, "1.2.0");
			WaitFor(HasUpdateItem);
			// Opening a link without a program to handle URLs logs a Win32Exception, and the menu
			// stays open.
			Open("Support Renbedor on Patreon");
			Assert.Contains("[ERROR] System.ComponentModel.Win32Exception", Log);
			Press(Keys.Down);
			Assert.Equal("Get Latest Version at NexusMods", Client.Menus.CurrentMenu.CurrentItem.Label);

			// The update link logs the same error and closes the menu, for two error lines in all.
			Press(Keys.Return);
			Assert.Null(Client.Menus.CurrentMenu);
			Assert.Equal(2, Log.Split('\n').Count(line => line.StartsWith("[ERROR] System.ComponentModel.Win32Exception")));
		}
	}
}
