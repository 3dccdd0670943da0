/*
 * These tests run the built cfgNetIf.dll through dotnet as a child process. A stubs folder is put
 * first on PATH so that calls to netsh reach the stub netsh.exe, and NETSH_STATE_DIR points the
 * stub at a state folder inside a temp directory made for each test. Each test writes its input
 * files into that directory, runs the program, and then checks the exit code, the combined console
 * text, and either the per-interface state files or the rewritten site data. xUnit builds a new
 * instance for every test, so no files are shared between tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace cfgNetIf.Tests
{
    // Runs cfgNetIf as its users do, with the repo's stubs/netsh.exe first on PATH
    // and the stand-in's state in a fresh temp folder.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Walks up through parent folders, starting at the test output folder, until it finds one
        /// that contains a stubs folder. It is resolved once and shared by every test.
        /// </summary>
        static readonly string Stubs = FindStubs(AppContext.BaseDirectory);
        /// <summary>
        /// CreateTempSubdirectory gives each test instance its own uniquely named folder, so the
        /// state files of one test never appear in another.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("cfgNetIf").FullName;

        /// <summary>
        /// The tests never create this folder. Recorded and the File.Exists checks only read what
        /// the netsh stub writes there.
        /// </summary>
        string State => Path.Combine(dir, "state");

        /// <summary>
        /// The recursive delete removes the inputs, the data output and the stub state together.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        static string FindStubs(string aDir) =>
            Directory.Exists(Path.Combine(aDir, "stubs")) ? Path.Combine(aDir, "stubs") : FindStubs(Path.GetDirectoryName(aDir));

        (int code, string output) Run(string aFile, params string[] aArgs)
        {
            ProcessStartInfo info = new ProcessStartInfo(aFile)
                { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in aArgs)
            {
                // ArgumentList passes each value as a single argument, so "name=Local Area
                // Connection 4" stays one argument despite its spaces.
                info.ArgumentList.Add(arg);
            }
            // Putting Stubs first makes a search for netsh find the stub before any system copy.
            info.Environment["PATH"] = Stubs + Path.PathSeparator + info.Environment["PATH"];
            info.Environment["NETSH_STATE_DIR"] = State;

            using (Process proc = Process.Start(info))
            {
                // Stderr is drained asynchronously while stdout is read, so a child that fills the
                // stderr pipe cannot block while the test waits on stdout. Stderr text comes after
                // stdout, which lets assertions ignore which stream a message used.
                var err = proc.StandardError.ReadToEndAsync();
                string output = proc.StandardOutput.ReadToEnd() + err.Result;
                proc.WaitForExit();
                return (proc.ExitCode, output);
            }
        }

        (int code, string output) RunCfgNetIf(params string[] aArgs) =>
            Run("dotnet", [Path.Combine(AppContext.BaseDirectory, "cfgNetIf.dll"), .. aArgs]);

        /// <summary>
        /// Creates any subfolders in aName, such as data, and returns the full path for passing to
        /// the program.
        /// </summary>
        string Write(string aName, string aText)
        {
            string path = Path.Combine(dir, aName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, aText);
            return path;
        }

        /// <summary>
        /// Trim drops the stub's trailing newline. If the stub never recorded that interface, the
        /// read throws.
        /// </summary>
        string Recorded(string aIfName) => File.ReadAllText(Path.Combine(State, aIfName)).Trim();

        /// <summary>
        /// Three NICs are active here. nic3 is static with only an address, and nic4 is commented
        /// out with //.
        /// </summary>
        const string SiteData =
            "$nic1IfName = Local Area Connection\n$nic1DHCP = no\n$nic1IpAddress = 192.168.1.10\n"
            + "$nic1SubNetMask = 255.255.255.0\n$nic1DefaultGateway = 192.168.1.1\n$nic1DnsServerList = NULL\n"
            + "$nic2IfName = Local Area Connection 2\n$nic2DHCP = yes\n$nic2IpAddress = NULL\n"
            + "$nic2SubNetMask = NULL\n$nic2DefaultGateway = NULL\n$nic2DnsServerList = NULL\n"
            + "$nic3IfName = Local Area Connection 3\n$nic3DHCP = no\n$nic3IpAddress = 10.3.0.5\n"
            + "$nic3SubNetMask = NULL\n$nic3DefaultGateway = NULL\n$nic3DnsServerList = NULL\n"
            + "//$nic4IfName = Local Area Connection 4\n//$nic4DHCP = no\n//$nic4IpAddress = NULL\n"
            + "//$nic4SubNetMask = NULL\n//$nic4DefaultGateway = NULL\n//$nic4DnsServerList = NULL\n";

        [Fact]
        public void CaptureWritesIpconfigDataIntoSiteData()
        {
            string ipconfig = Write(Path.Combine("data", "ipconfig.txt"), @"
Windows IP Configuration

Ethernet adapter Local Area Connection:

   Connection-specific DNS Suffix  . : site.local
   DHCP Enabled. . . . . . . . . . . : No
   IPv4 Address. . . . . . . . . . . : 192.168.7.10(Preferred)
   Subnet Mask . . . . . . . . . . . : 255.255.255.0
   Default Gateway . . . . . . . . . : 192.168.7.1
   DNS Servers . . . . . . . . . . . : 192.168.7.2
                                       192.168.7.3
   NetBIOS over Tcpip. . . . . . . . : Enabled

Ethernet adapter Local Area Connection 2:

   DHCP Enabled. . . . . . . . . . . : Yes
   IPv4 Address. . . . . . . . . . . : 10.0.0.20(Preferred)
   Subnet Mask . . . . . . . . . . . : 255.0.0.0
   Default Gateway . . . . . . . . . : 10.0.0.1
   DNS Servers . . . . . . . . . . . : 10.0.0.2

Ethernet adapter Local Area Connection 4:

   Media State . . . . . . . . . . . : Media disconnected
   DHCP Enabled. . . . . . . . . . . : No

Ethernet adapter Ethernet 5:

   DHCP Enabled. . . . . . . . . . . : Yes
");
            string site = Write("site.dat", SiteData);
            // Records static settings for Local Area Connection 4 in the stub state before the
            // capture runs.
            Assert.Equal(0, Run(Path.Combine(Stubs, "netsh.exe"), "interface", "ip", "set", "address",
                "name=Local Area Connection 4", "static", "172.16.4.10", "255.255.0.0", "172.16.0.1").code);

            var (code, output) = RunCfgNetIf(ipconfig, site);

            // Exit code 1 is what this test requires, as ConfigureSetsEachUncommentedNic also
            // does.
            Assert.Equal(1, code);
            Assert.Contains("Interface 'Ethernet 5' is not used and will be ignored", output);
            Assert.Contains("Name             : Local Area Connection 4",
                File.ReadAllText(Path.Combine(dir, "data", "cfgNetIfData.txt")));
            Assert.Equal(
                "$nic1IfName = Local Area Connection\n$nic1DHCP = no\n$nic1IpAddress = 192.168.7.10\n"
                + "$nic1SubNetMask = 255.255.255.0\n$nic1DefaultGateway = 192.168.7.1\n$nic1DnsServerList = 192.168.7.2, 192.168.7.3\n"
                + "$nic2IfName = Local Area Connection 2\n$nic2DHCP = yes\n$nic2IpAddress = NULL\n"
                + "$nic2SubNetMask = NULL\n$nic2DefaultGateway = NULL\n$nic2DnsServerList = 10.0.0.2\n"
                + "$nic3IfName = Local Area Connection 3\n$nic3DHCP = no\n$nic3IpAddress = 10.3.0.5\n"
                + "$nic3SubNetMask = NULL\n$nic3DefaultGateway = NULL\n$nic3DnsServerList = NULL\n"
                + "$nic4IfName = Local Area Connection 4\n$nic4DHCP = no\n$nic4IpAddress = 172.16.4.10\n"
                + "$nic4SubNetMask = 255.255.0.0\n$nic4DefaultGateway = 172.16.0.1\n$nic4DnsServerList = NULL\n",
                File.ReadAllText(site));
        }

        /// <summary>
        /// Given only a site file, each active NIC is set. NULL mask and gateway values are left
        /// out, and the commented nic4 leaves no state file.
        /// </summary>
        [Fact]
        public void ConfigureSetsEachUncommentedNic()
        {
            Assert.Equal(1, RunCfgNetIf(Write("site.dat", SiteData)).code);
            Assert.Equal("static 192.168.1.10 255.255.255.0 192.168.1.1", Recorded("Local Area Connection"));
            Assert.Equal("dhcp", Recorded("Local Area Connection 2"));
            Assert.Equal("static 10.3.0.5", Recorded("Local Area Connection 3"));
            Assert.False(File.Exists(Path.Combine(State, "Local Area Connection 4")));
        }

        /// <summary>
        /// Covers a run with no arguments, a missing file given alone or first, and a rejected
        /// netsh call.
        /// </summary>
        [Fact]
        public void ErrorPaths()
        {
            Assert.Contains("USAGE:", RunCfgNetIf().output);

            string missing = Path.Combine(dir, "missing.dat");
            Assert.Contains("does not exist", RunCfgNetIf(missing).output);
            Assert.Contains("does not exist", RunCfgNetIf(missing, Write("site.dat", SiteData)).output);

            // Truncating nic1's address to "192.168.1" makes the first set fail. The run then
            // exits 0 and configures no later NIC.
            var (code, output) = RunCfgNetIf(Write("bad.dat", SiteData.Replace("192.168.1.10", "192.168.1")));
            Assert.Equal(0, code);
            Assert.Contains("ERROR: Failed to set interface 'Local Area Connection'", output);
            Assert.False(File.Exists(Path.Combine(State, "Local Area Connection 2")));
        }
    }
}
