/*
 * Drives the configuration window as a user would: each test builds a fresh window, reads and sets
 * its private controls by field name through reflection, clicks its buttons and menu items, and
 * checks what its ValidateForm method returns, a packager configuration or null. Modal dialogs are
 * answered by a polling timer. The tests share the thread culture, files in the Documents folder
 * and Application.OpenForms, so parallel runs are turned off.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Xunit;
using Config = CALDEZO.Packager.NetworkConfig;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvteVel.Tests
{
	public class NetworkConfigTests : IDisposable
	{
		private readonly NetworkConfig form;

		public NetworkConfigTests()
		{
			// Reset for every test, since the culture theory may leave de-DE on the thread and the
			// default NTP servers follow the culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
			form = new NetworkConfig();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		private T Get<T>(string field, NetworkConfig window = null)
		{
			// A misspelt field name makes GetField return null and this line throw
			// NullReferenceException; a wrong T throws InvalidCastException. A null window means
			// this test's form.
			return (T)typeof(NetworkConfig).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window ?? form);
		}

		private object Call(string method, params object[] args)
		{
			// Matches any visibility, static or instance; for a static method the form is ignored,
			// and exceptions thrown inside arrive wrapped in TargetInvocationException.
			return typeof(NetworkConfig).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Invoke(form, args);
		}

		/// <summary>
		/// Clicks a button or menu item of the window, as the user does.
		/// </summary>
		private void Click(string item)
		{
			object control = Get<object>(item);
			if(control is Button)
				((Button)control).PerformClick();
			else
				((ToolStripItem)control).PerformClick();
		}

		/// <summary>
		/// Clicks a button whose handler opens a dialog, then fills the dialog's text boxes and
		/// presses OK, or presses Cancel (OK where there is none) when no text is given.
		/// </summary>
		private static void Answer<T>(Action click, params string[] texts) where T : Form
		{
			// A WinForms timer ticks on the message loop, which keeps running inside a modal
			// dialog's loop, so the tick reaches the dialog while click() is still blocked.
			using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				timer.Tick += (s, e) =>
				{
					// Polls every 50 ms until a T is open; with T as Form any shown form matches,
					// the main window included if it is shown.
					T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
					if(dialog == null)
						return;
					timer.Stop();
					// Tab order maps texts to boxes, for AddRouteDialog address, mask, gateway;
					// more texts than boxes throw IndexOutOfRangeException.
					TextBox[] boxes = dialog.Controls.OfType<TextBox>().OrderBy(box => box.TabIndex).ToArray();
					for(int i = 0; i < texts.Length; i++)
						boxes[i].Text = texts[i];
					((Button)(texts.Length > 0 ? dialog.AcceptButton : dialog.CancelButton ?? dialog.AcceptButton)).PerformClick();
				};
				// Started first because click() returns only after the dialog closes; if no dialog
				// opens, the timer is simply disposed.
				timer.Start();
				click();
			}
		}

		private static Config StaticConfig()
		{
			// DHCP together with a static address is what the form shows as dhcpStaticRadioBtn;
			// Broadcast stays null to test that a missing element reads back as null.
			return new Config
			{
				DHCP = true,
				IPAddress = IPAddress.Parse("192.168.10.20"),
				Netmask = IPAddress.Parse("255.255.255.0"),
				Gateway = IPAddress.Parse("192.168.10.1"),
				Routes = new[] { new CALDEZO.Packager.StaticRoute { NetworkAddress = IPAddress.Parse("10.0.0.0"), NetworkMask = IPAddress.Parse("255.0.0.0"), Gateway = IPAddress.Parse("192.168.10.254") } },
				NTP = true,
				NTPServers = new[] { "ntp.example.org" }
			};
		}

		private void AssertStartState(string firstServer)
		{
			Assert.True(Get<RadioButton>("dhcpOnlyRadioButton").Checked);
			Assert.False(Get<GroupBox>("staticNetCfgBox").Enabled);
			Assert.Equal("", Get<TextBox>("ipAddressText").Text);
			Assert.Empty(Get<ListView>("routesListView").Items);
			Assert.True(Get<CheckBox>("mDNSCheck").Checked);
			Assert.True(Get<CheckBox>("ntpCheck").Checked);
			// The defaults differ only in the leading digit: "0.uk.pool.ntp.org" gives
			// "1.uk.pool.ntp.org" and "2.uk.pool.ntp.org"; each of these names holds "0." once.
			Assert.Equal(new[] { firstServer, firstServer.Replace("0.", "1."), firstServer.Replace("0.", "2.") },
				Get<ListBox>("ntpServerList").Items.Cast<string>());
		}

		[Theory]
		[InlineData("en-GB", "0.uk.pool.ntp.org")]
		[InlineData("de-DE", "0.pool.ntp.org")]
		public void StartShowsDhcpOnlyAndTheCountrysNtpServers(string culture, string firstServer)
		{
			// Set after the window is built but before Show, so this passes only if the servers
			// are chosen when the window is shown.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
			form.Show();
			Assert.Equal("Network Configuration Tool", form.Text);
			AssertStartState(firstServer);
		}

		[Fact]
		public void StartLoadsDefaultNetcfgFromDocumentsAndKeepsDefaultsWhenMalformed()
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "default.netcfg");
			// The real Documents folder is used, so an existing file would be overwritten and then
			// deleted.
			Assert.False(File.Exists(path), "a default.netcfg of this user's is in the way");
			try
			{
				File.WriteAllText(path, StaticConfig().ToString());
				form.Show();
				Assert.True(Get<RadioButton>("dhcpStaticRadioBtn").Checked);
				Assert.Equal("192.168.10.20", Get<TextBox>("ipAddressText").Text);
				Assert.Equal(new[] { "ntp.example.org" }, Get<ListBox>("ntpServerList").Items.Cast<string>());

				// DHCP must be a boolean, so this file fails to load. A second window is needed
				// because the first read its file on Show; three servers show that the defaults
				// were kept.
				File.WriteAllText(path, "<NetworkConfig><DHCP>maybe</DHCP></NetworkConfig>");
				using(NetworkConfig other = new NetworkConfig())
				{
					other.Show();
					Assert.Equal(3, Get<ListBox>("ntpServerList", other).Items.Count);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Theory]
		[InlineData("dhcpOnlyRadioButton", false)]
		[InlineData("dhcpStaticRadioBtn", true)]
		[InlineData("dhcpIPv4LLRadioBtn", false)]
		[InlineData("staticOnlyRadioBtn", true)]
		public void IpModeEnablesTheStaticBox(string radio, bool enabled)
		{
			form.Show();
			// Puts the box in the opposite state first, so the assertion sees a change: checking
			// staticOnlyRadioBtn enables the box, then checking dhcpOnlyRadioButton must disable
			// it.
			Get<RadioButton>("staticOnlyRadioBtn").Checked = !enabled;
			Get<RadioButton>(radio).Checked = true;
			Assert.Equal(enabled, Get<GroupBox>("staticNetCfgBox").Enabled);
		}

		[Fact]
		public void RoutesAreAddedByDialogRemovedAndSaved()
		{
			form.Show();
			// Address fields are valid, since any invalid field makes ValidateForm return null.
			Get<RadioButton>("staticOnlyRadioBtn").Checked = true;
			Get<TextBox>("ipAddressText").Text = "192.168.10.20";
			Get<TextBox>("maskText").Text = "255.255.255.0";
			ListView routes = Get<ListView>("routesListView");

			Answer<AddRouteDialog>(() => Click("routeAddButton"), "10.0.0.0", "255.0.0.0", "192.168.10.254");
			// Cancelled, so no route is added.
			Answer<AddRouteDialog>(() => Click("routeAddButton"));
			Answer<AddRouteDialog>(() => Click("routeAddButton"), "172.16.0.0", "255.240.0.0", "192.168.10.253");
			Assert.Equal(2, routes.Items.Count);
			Assert.Equal(new[] { "10.0.0.0", "255.0.0.0", "192.168.10.254" }, routes.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));

			routes.Items[1].Selected = true;
			Click("routeDelButton");
			Config config = (Config)Call("ValidateForm");
			Assert.False(config.DHCP);
			Assert.Equal(IPAddress.Parse("255.0.0.0"), Assert.Single(config.Routes).NetworkMask);
		}

		[Fact]
		public void NtpServersAreAddedByDialogRemovedAndDisabledWithTheService()
		{
			form.Show();
			ListBox servers = Get<ListBox>("ntpServerList");

			Answer<AddNTPServerDialog>(() => Click("ntpServerAddButton"), "ntp.example.org");
			// Three defaults plus one added server, with the cancelled dialog adding none, make
			// four, the new one last.
			Answer<AddNTPServerDialog>(() => Click("ntpServerAddButton"));
			Assert.Equal(4, servers.Items.Count);
			Assert.Equal("ntp.example.org", servers.Items[3]);

			servers.SelectedIndex = 0;
			Click("ntpServerDelButton");
			Assert.Equal(new[] { "1.uk.pool.ntp.org", "2.uk.pool.ntp.org", "ntp.example.org" }, ((Config)Call("ValidateForm")).NTPServers);

			Get<CheckBox>("ntpCheck").Checked = false;
			Assert.False(servers.Enabled);
			Assert.False(Get<Button>("ntpServerAddButton").Enabled);
			Assert.Null(((Config)Call("ValidateForm")).NTPServers);
		}

		[Fact]
		public void OpenAndSaveKeepTheConfiguration()
		{
			form.Show();
			form.PopulateForm(StaticConfig());
			Assert.True(Get<RadioButton>("dhcpStaticRadioBtn").Checked);

			// Comparing serialised text checks every field at once: form to configuration, then
			// text read back and written again.
			string saved = ((Config)Call("ValidateForm")).ToString();
			Assert.Equal(StaticConfig().ToString(), saved);
			Config read = Config.FromXml(new MemoryStream(Encoding.UTF8.GetBytes(saved)));
			Assert.Equal(saved, read.ToString());
			Assert.Null(read.Broadcast);
		}

		[Theory]
		[InlineData("<html><body/></html>")]
		[InlineData("not xml at all")]
		[InlineData("<NetworkConfig><IPAddress>10.0.0.300</IPAddress></NetworkConfig>")]
		public void FromXmlRefusesWhatIsNoConfiguration(string text)
		{
			// XmlSerializer reports non-XML and an unexpected root element as
			// InvalidOperationException, and wraps the FormatException that IPAddress.Parse raises
			// for the octet 300.
			Assert.Throws<InvalidOperationException>(() => Config.FromXml(new MemoryStream(Encoding.UTF8.GetBytes(text))));
		}

		[Theory]
		[InlineData("ipAddressText", "ipAddressText", "192.168.10.300")]
		[InlineData("maskText", "maskText", "255.0.255.0")]
		[InlineData("broadcastText", "broadcastText", "fe80::1")]
		[InlineData("gatewayText", "gatewayText", "gateway")]
		[InlineData("route", "routesListView", "255.255.0.255")]
		public void SaveRefusesAnInvalidField(string field, string flagged, string value)
		{
			form.Show();
			form.PopulateForm(StaticConfig());
			if(field == "route")
				Get<ListView>("routesListView").Items[0].SubItems[1].Text = value;
			else
				Get<TextBox>(field).Text = value;
			Assert.Null(Call("ValidateForm"));
			Assert.NotEqual("", Get<ErrorProvider>("errorProvider1").GetError(Get<Control>(flagged)));
		}

		[Theory]
		[InlineData("255.255.255.0", true)]
		[InlineData("255.0.255.0", false)]
		[InlineData("::", false)]
		public void IsMaskRefusesNonContiguousMasks(string mask, bool valid)
		{
			Assert.Equal(valid, NetworkConfig.IsMask(mask));
		}

		[Fact]
		public void CreatePackageSignsWithTheUsersKeyAndRefusesWithoutOne()
		{
			// The key must come from the user's Documents folder, not from a resource embedded in
			// the program.
			Assert.Null(typeof(NetworkConfig).Assembly.GetManifestResourceStream("EvteVel.rsa-private.pem"));
			string keyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "rsa-private.pem");
			Assert.False(File.Exists(keyPath), "a signing key of this user's is in the way");
			string path = Path.GetTempFileName();
			// The unique path is freed, so File.Exists afterwards shows whether packaging wrote a
			// file.
			File.Delete(path);
			try
			{
				// The main window is not shown in this test, so Answer<Form> dismisses whatever
				// window PackageNetConfig opens.
				Answer<Form>(() => Call("PackageNetConfig", StaticConfig(), new FileInfo(path)));
				Assert.False(File.Exists(path));

				RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
				generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
				AsymmetricCipherKeyPair key = generator.GenerateKeyPair();
				using(StreamWriter writer = new StreamWriter(keyPath))
				{
					// A key pair is written as a traditional RSA PEM, which reads back as a pair.
					new PemWriter(writer).WriteObject(key);
				}
				Call("PackageNetConfig", StaticConfig(), new FileInfo(path));
				using(ZipArchive archive = ZipFile.OpenRead(path))
				{
					// Reads at most 1 << 20 = 1,048,576 bytes from each entry.
					byte[] data = new BinaryReader(archive.GetEntry("network.netcfg").Open()).ReadBytes(1 << 20);
					byte[] signature = new BinaryReader(archive.GetEntry("network.netcfg.sig").Open()).ReadBytes(1 << 20);
					Assert.Equal(StaticConfig().ToString(), Encoding.UTF8.GetString(data));

					var verifier = SignerUtilities.GetSigner("SHA256withRSA");
					verifier.Init(false, key.Public);
					verifier.BlockUpdate(data, 0, data.Length);
					// Verified with the public half over the exact bytes stored in the archive.
					Assert.True(verifier.VerifySignature(signature));
				}
			}
			finally
			{
				File.Delete(path);
				File.Delete(keyPath);
			}
		}

		[Fact]
		public void LicencesWindowNamesTheShippedPackages()
		{
			form.Show();
			Click("aboutToolStripMenuItem");
			using(Help help = Application.OpenForms.OfType<Help>().Single())
			{
				string text = help.Controls.OfType<TextBox>().Single().Text;
				Assert.Contains("BouncyCastle.Cryptography 2.4.0: MIT License", text);
				Assert.Contains("System.Resources.Extensions 8.0.0: MIT License", text);
			}
		}

		[Fact]
		public void NewPutsTheFormBackToItsStartState()
		{
			form.Show();
			form.PopulateForm(StaticConfig());
			Get<CheckBox>("mDNSCheck").Checked = false;
			// A bad address leaves an error flag that New must also clear.
			Get<TextBox>("ipAddressText").Text = "bad";
			Call("ValidateForm");

			Click("newToolStripMenuItem");
			AssertStartState("0.uk.pool.ntp.org");
			Assert.Equal("", Get<ErrorProvider>("errorProvider1").GetError(Get<TextBox>("ipAddressText")));
		}

		[Fact]
		public void ExitClosesTheWindow()
		{
			form.Show();
			// Closing a shown non-modal form disposes it.
			Click("exitToolStripMenuItem");
			Assert.True(form.IsDisposed);
		}
	}
}
