/*
 * Reads and writes Windows network adapter settings in three text forms. With two arguments it
 * parses saved `ipconfig /all` output into one NetAdaptorProps per Ethernet adapter, dumps them to
 * cfgNetIfData.txt, and rewrites the matching `$nicN...` parameter lines of a site data file. With
 * one argument it reads those `$nicN...` lines back and runs netsh to set each adapter's address.
 * Both directions pass data through NetAdaptorProps, where the string "NULL" marks an absent
 * value. netsh is always run through RunNetshCmd, which returns 1 when netsh exits with code 0 and
 * 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace cfgNetIf
{
    class Program
    {
        /// <summary>
        /// Picks the mode from the argument count: one argument applies the site data file to the
        /// adapters, two import ipconfig output into it, and any other count prints usage and
        /// returns 0. Exceptions not caught further down are printed to stderr and leave the return
        /// value at 0, so a non-zero exit means the chosen path completed.
        /// </summary>
        static int Main(string[] args)
        {
            int retVal = 0;
            try
            {
                if (args.Count() == 1)
                {
                    retVal = ConfigData(args[0]);
                }
                else if (args.Count() == 2)
                {
                    retVal = SetData(args[0], args[1]);
                }
                else
                {
                    PrintUsage();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("EXCEPTION: " + e.GetType() + " " + e.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Writes the usage text to stderr; it does not change the exit value Main returns.
        /// </summary>
        static void PrintUsage()
        {
            Console.Error.WriteLine("USAGE: " + Environment.NewLine
                + System.AppDomain.CurrentDomain.FriendlyName + Environment.NewLine
                + "    Set the ipconfig data into the site data file params" + Environment.NewLine
                + "      src_file_path site_data_path" + Environment.NewLine
                + "        src_file_path     Path to output from ipconfig /all" + Environment.NewLine
                + "        site_file_path    Path to site data file" + Environment.NewLine
                + "    Configure the NIC interfaces with the site data file params" + Environment.NewLine
                + "      site_data_path " + Environment.NewLine
                + "        site_file_path    Path to site data file" + Environment.NewLine);
        }

        /// <summary>
        /// Reads the ipconfig output one line at a time. newProps holds the adapter currently being
        /// filled, and cfgMap is keyed by adapter name, so a later block with the same name
        /// replaces an earlier one. Returns SetCfgToSiteData's result, or 0 when either file is
        /// missing because the ArgumentException is caught here.
        /// </summary>
        static int SetData(string aSrcFilePath, string aDstFilePath)
        {
            int retVal = 0;
            Dictionary<string, NetAdaptorProps> cfgMap = new Dictionary<string, NetAdaptorProps>();
            try
            {
                if (!File.Exists(aSrcFilePath))
                {
                    throw new ArgumentException("Source file '" + aSrcFilePath + "' does not exist");
                }

                if (!File.Exists(aDstFilePath))
                {
                    throw new ArgumentException("Site data file '" + aDstFilePath + "' does not exist");
                }

                using (StreamReader reader = new StreamReader(aSrcFilePath))
                {
                    string readBuf = "";
                    bool isDnsSvr = false;
                    Match m = null;
                    NetAdaptorProps newProps = null;

                    while ((readBuf = reader.ReadLine()) != null)
                    {
                        if (readBuf.Length > 0)
                        {
                            // A line with no indent is a section header, so it closes the adapter
                            // being filled before the header itself is checked below. A header for
                            // another adapter type therefore ends the previous block, and its own
                            // indented lines are then ignored.
                            if ((m = Regex.Match(readBuf, @"^\w+")).Success)
                            {
                                // store current if props at a top level item which starts 
                                // in col 1 e.g. not indented
                                if (newProps != null)
                                {
                                    cfgMap[newProps.Name] = newProps;
                                    newProps = null;
                                }
                            }

                            // The name is the word characters and spaces before the colon. For
                            // example, "Ethernet adapter Local Area Connection 2:" yields "Local
                            // Area Connection 2".
                            if ((m = Regex.Match(readBuf,
                                @"Ethernet\sadapter\s+([\w\s]+):")).Success)
                            {
                                newProps = new NetAdaptorProps();
                                newProps.Name = m.Groups[1].Value;
                                // Only a later Media State line changes this value, and that line
                                // is also what triggers the netsh lookup below.
                                newProps.MediaState = "connected"; // assume connected for now
                                continue; // continue with next line
                            }
                            else if (newProps != null)
                            {
                                if ((m = Regex.Match(readBuf,
                                    @"\s+Connection-specific\sDNS\sSuffix[\s\.]+:\s+([^\r\n\f]*)")).Success)
                                {
                                    newProps.DnsSuffix = m.Groups[1].Value;
                                    // An empty suffix is stored as the "NULL" marker, which keeps
                                    // the dump file from showing a blank value.
                                    if (newProps.DnsSuffix == "")
                                    {
                                        newProps.DnsSuffix = "NULL";
                                    }

                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+Description[\s\.]+:\s+([^\r\n\f]*)")).Success)
                                {
                                    newProps.Descr = m.Groups[1].Value;
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+Physical Address[\s\.]+:\s+([a-fA-F0-9\-]+)")).Success)
                                {
                                    newProps.PhyAddr = m.Groups[1].Value;
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+DHCP\s+Enabled[\s\.]+:\s+(\w+)")).Success)
                                {
                                    newProps.DhcpEnabled = m.Groups[1].Value.ToLower();
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+IP(?:v4)?\s+Address[\s\.]+:\s+([\d\.]+)")).Success)
                                {
                                    newProps.Ipv4Address = m.Groups[1].Value;
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+Subnet\s+Mask[\s\.]+:\s+([\d\.]+)")).Success)
                                {
                                    newProps.SubnetMask = m.Groups[1].Value;
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+Default\s+Gateway[\s\.]+:\s+([\d\.]*)")).Success)
                                {
                                    newProps.DefaultGateway = m.Groups[1].Value;
                                    if(newProps.DefaultGateway == "")
                                    {
                                        newProps.DefaultGateway = "NULL";
                                    }

                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+Media\s+State[\s\.]+:\s+\w+\s+([^\r\n\f]*)")).Success)
                                {
                                    newProps.MediaState = m.Groups[1].Value;
                                    // For a disconnected adapter this replaces the address fields
                                    // with the configured values from netsh; the returned status
                                    // is not used here.
                                    GetDataForDisconnectedDevs(ref newProps);
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s+DNS\s+Servers[\s\.]+:\s+([\w:\%\.]+)")).Success)
                                {
                                    newProps.DnsServerList.Add(m.Groups[1].Value);
                                    isDnsSvr = true;
                                    continue;
                                }
                                else if ((m = Regex.Match(readBuf,
                                    @"\s{37,}([\w:\%\.]+)")).Success)
                                {
                                    if (isDnsSvr)
                                    {
                                        newProps.DnsServerList.Add(m.Groups[1].Value);
                                    }

                                    continue;
                                }
                                else
                                {
                                    // Any other indented line ends the DNS continuation run, so a
                                    // later deeply indented value is not taken as a server.
                                    isDnsSvr = false;
                                }
                            }
                        }
                    }

                    // store last one we were operating on
                    if (newProps != null)
                    {
                        cfgMap[newProps.Name] = newProps;
                    }
                    // The dump file goes in the source file's directory. If the source path has no
                    // directory part, Path.Combine yields a bare name relative to the working
                    // directory. It is written before SetCfgToSiteData, which can later overwrite
                    // the address fields with "NULL".
                    string tmpPath = Path.Combine(Path.GetDirectoryName(aSrcFilePath), "cfgNetIfData.txt");
                    WriteNetPropsToFile(tmpPath, cfgMap);

                    retVal = SetCfgToSiteData(cfgMap, aDstFilePath);
                }
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine("EXCEPTION: " + e.GetType() + " " + e.Message);
            }

            return retVal;
        }
        
        /// <summary>
        /// Acts only when MediaState is exactly "disconnected". It first resets the address fields
        /// to "NULL" and clears the DNS list, then asks netsh for the configured IPv4 settings and
        /// fills in whichever values it finds. Returns 1 when netsh succeeded, and 0 when netsh
        /// failed or nothing was done.
        /// </summary>
        static int GetDataForDisconnectedDevs(ref NetAdaptorProps arNetProps)
        {
            int retVal = 0;
            if (arNetProps.MediaState == "disconnected")
            {
                string netshOutput = null;
                // The adapter name is quoted because names such as "Local Area Connection 2"
                // contain spaces.
                string arg = "interface ipv4 show config \"" + arNetProps.Name + "\"";
                arNetProps.Ipv4Address = "NULL";
                arNetProps.SubnetMask = "NULL";
                arNetProps.DefaultGateway = "NULL";
                arNetProps.DnsServerList.Clear();
                retVal = RunNetshCmd(arg, out netshOutput);

                if (retVal == 1)
                {
                    Match m = null;
                    if ((m = Regex.Match(netshOutput, @"\s+IP\s+Address:\s+([\d\.]+)")).Success)
                    {
                        arNetProps.Ipv4Address = m.Groups[1].Value;
                    }
                    // netsh prints the mask inside parentheses after the subnet, so the text after
                    // "(mask" is taken.
                    if ((m = Regex.Match(netshOutput, @"\(mask\s+([\d\.]+)")).Success)
                    {
                        arNetProps.SubnetMask = m.Groups[1].Value;
                    }
                    if ((m = Regex.Match(netshOutput, @"\s+Default\s+Gateway:\s+([\d\.]*)")).Success)
                    {
                        arNetProps.DefaultGateway = m.Groups[1].Value;
                    }
                    // The capture spans digits, dots and whitespace, including line breaks, so
                    // servers listed on following lines are included. It ends at the first other
                    // character. Splitting on whitespace then gives one entry per address, and
                    // empty pieces from leading or trailing whitespace are skipped.
                    if ((m = Regex.Match(netshOutput, @"\s+DNS\s+servers[\s\w]+:\s+([\d\.\n\r\s]*)")).Success)
                    {
                        foreach(string tmp in Regex.Split(m.Groups[1].Value, @"\s+"))
                        {
                            if (tmp.Length > 0)
                            {
                                arNetProps.DnsServerList.Add(tmp);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Overwrites aPath with one block of labelled lines per adapter. Each buffer already ends
        /// in a newline, so WriteLine leaves a blank line between blocks. An empty DNS list is
        /// written as "NULL".
        /// </summary>
        static void WriteNetPropsToFile(string aPath, Dictionary<string, NetAdaptorProps> aCfgMap)
        {
            using (StreamWriter writer = new StreamWriter(aPath))
            {
                string writeBuf = "";
                foreach (string key in aCfgMap.Keys)
                {
                    writeBuf = "Name             : " + aCfgMap[key].Name + Environment.NewLine;
                    writeBuf += "Media State      : " + aCfgMap[key].MediaState + Environment.NewLine;
                    writeBuf += "DNS Suffix       : " + aCfgMap[key].DnsSuffix + Environment.NewLine;
                    writeBuf += "Description      : " + aCfgMap[key].Descr + Environment.NewLine;
                    writeBuf += "Physical Address : " + aCfgMap[key].PhyAddr + Environment.NewLine;
                    writeBuf += "DHCP Enabled     : " + aCfgMap[key].DhcpEnabled + Environment.NewLine;
                    writeBuf += "Ipv4 Address     : " + aCfgMap[key].Ipv4Address + Environment.NewLine;
                    writeBuf += "SubNet Mask      : " + aCfgMap[key].SubnetMask + Environment.NewLine;
                    writeBuf += "Default Gateway  : " + aCfgMap[key].DefaultGateway + Environment.NewLine;
                    writeBuf += "DNS Server List  : ";
                    if (aCfgMap[key].DnsServerList.Count > 0)
                    {
                        writeBuf += string.Join(", ", aCfgMap[key].DnsServerList) + Environment.NewLine;
                    }
                    else
                    {
                        writeBuf += "NULL" + Environment.NewLine;
                    }

                    writer.WriteLine(writeBuf);
                }
            }
        }

        /// <summary>
        /// Maps adapters to site ids only by exact name, "Local Area Connection" through "Local
        /// Area Connection 4" becoming nic1 to nic4; other adapters are reported and skipped. The
        /// whole file is read, edited in memory and written back. Always returns 1, so errors
        /// surface only as exceptions.
        /// </summary>
        static int SetCfgToSiteData(Dictionary<string, NetAdaptorProps> aCfgMap, string aDstFilePath)
        {
            int retVal = 1;
            string siteDataBuf = File.ReadAllText(aDstFilePath);
            string id = "";
            bool setNic4 = false;

            foreach (string key in aCfgMap.Keys)
            {
                switch (aCfgMap[key].Name)
                {
                    case "Local Area Connection":
                        id = "nic1";
                        break;

                    case "Local Area Connection 2":
                        id = "nic2";
                        break;

                    case "Local Area Connection 3":
                        id = "nic3";
                        break;

                    case "Local Area Connection 4":
                        id = "nic4";
                        setNic4 = true;
                        break;

                    default:
                        Console.WriteLine("Interface '"
                            + aCfgMap[key].Name + "' is not used and will be ignored");
                        id = "";
                        break;
                }

                if (id != "")
                {
                    // Replaces everything from the `$nicNDHCP` token to the end of its line. For
                    // example, "$nic1DHCP = no" becomes "$nic1DHCP = yes". The token also matches
                    // inside a line commented out with "//", so that line is updated too and keeps
                    // its prefix.
                    siteDataBuf = Regex.Replace(siteDataBuf, @"\$" + id + @"DHCP[^\n\r\f]+",
                         "$" + id + "DHCP = " + aCfgMap[key].DhcpEnabled);

                    // With DHCP on, the static fields are set to "NULL" in the site file. This
                    // also changes the entries in aCfgMap, but the dump file was already written.
                    if (aCfgMap[key].DhcpEnabled == "yes")
                    {
                        aCfgMap[key].Ipv4Address = "NULL";
                        aCfgMap[key].SubnetMask = "NULL";
                        aCfgMap[key].DefaultGateway = "NULL";
                    }

                    siteDataBuf = Regex.Replace(siteDataBuf, @"\$" + id + @"IpAddress[^\n\r\f]+",
                        "$" + id + "IpAddress = " + aCfgMap[key].Ipv4Address);
                    siteDataBuf = Regex.Replace(siteDataBuf, @"\$" + id + @"SubNetMask[^\n\r\f]+",
                        "$" + id + "SubNetMask = " + aCfgMap[key].SubnetMask);
                    siteDataBuf = Regex.Replace(siteDataBuf, @"\$" + id + @"DefaultGateway[^\n\r\f]+",
                        "$" + id + "DefaultGateway = " + aCfgMap[key].DefaultGateway);
                    // If there are no servers, the existing DnsServerList line is left as it was.
                    if (aCfgMap[key].DnsServerList.Count > 0)
                    {
                        siteDataBuf = Regex.Replace(siteDataBuf, @"\$" + id + @"DnsServerList[^\n\r\f]+",
                            "$" + id + "DnsServerList = " + string.Join(", ", aCfgMap[key].DnsServerList));
                    }
                }
            }

            // nic4 is uncommented only after all replacements, so the values it gets were already
            // set while it was still commented.
            if (setNic4)
            {
                UnCommentOutSiteDataAdaptor(ref siteDataBuf, "nic4");
            }

            File.WriteAllText(aDstFilePath, siteDataBuf);
            return retVal;
        }

        /// <summary>
        /// Removes the leading "//" from the six `$nicN` parameter lines for aId. A match needs
        /// Environment.NewLine directly before the "//", so a line at the very start of the file,
        /// or a line after a different line ending, is left commented. aId is placed into the
        /// pattern unescaped.
        /// </summary>
        static void UnCommentOutSiteDataAdaptor(ref string aFileBuf, string aId)
        {
            // uncomment out section that was previously commented out
            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"IfName",
                      Environment.NewLine + @"$" + aId + @"IfName");

            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"DHCP",
                      Environment.NewLine + @"$" + aId + @"DHCP");

            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"IpAddress",
                      Environment.NewLine + @"$" + aId + @"IpAddress");

            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"SubNetMask",
                      Environment.NewLine + @"$" + aId + @"SubNetMask");

            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"DefaultGateway",
                      Environment.NewLine + @"$" + aId + @"DefaultGateway");

            aFileBuf = Regex.Replace(aFileBuf,
                 Environment.NewLine + @"\/\/\$" + aId + @"DnsServerList",
                      Environment.NewLine + @"$" + aId + @"DnsServerList");
        }

        static int ConfigData(string aSrcFilePath)
        {
            int retVal = 0;

            try
            {
                if (!File.Exists(aSrcFilePath))
                {
                    throw new ArgumentException("Source file '" + aSrcFilePath + "' does not exist");
                }

                string[] srcLines = File.ReadAllLines(aSrcFilePath);
                List<NetAdaptorProps> cfgLst = new List<NetAdaptorProps>();

                Match m = null;
                string regEx = "";
                NetAdaptorProps curProps;

                // This fixed order decides the order in which ExeCfg applies the adapters.
                foreach (string id in new string[] { "nic1", "nic2", "nic3", "nic4" })
                {
                    curProps = new NetAdaptorProps();

                    foreach (string srcLine in srcLines)
                    {
                        regEx = @"^\$" + id + @"IfName\s*=\s*([^\n\r\f]+)";
                        if ((m = Regex.Match(srcLine, regEx)).Success)
                        {
                            curProps.Name = m.Groups[1].Value;
                        }
                        else
                        {
                            regEx = @"^\$" + id + @"DHCP\s*=\s*([^\n\r\f]+)";
                            if ((m = Regex.Match(srcLine, regEx)).Success)
                            {
                                curProps.DhcpEnabled = m.Groups[1].Value;
                            }
                            else
                            {
                                regEx = @"^\$" + id + @"IpAddress\s*=\s*([^\n\r\f]+)";
                                if ((m = Regex.Match(srcLine, regEx)).Success)
                                {
                                    curProps.Ipv4Address = m.Groups[1].Value;
                                }
                                else
                                {
                                    regEx = @"^\$" + id + @"SubNetMask\s*=\s*([^\n\r\f]+)";
                                    if ((m = Regex.Match(srcLine, regEx)).Success)
                                    {
                                        curProps.SubnetMask = m.Groups[1].Value;
                                    }
                                    else
                                    {
                                        regEx = @"^\$" + id + @"DefaultGateway\s*=\s*([^\n\r\f]+)";
                                        if ((m = Regex.Match(srcLine, regEx)).Success)
                                        {
                                            curProps.DefaultGateway = m.Groups[1].Value;
                                        }
                                        else
                                        {
                                            regEx = @"^\$" + id + @"DnsServerList\s*=\s*([^\n\r\f]+)";
                                            if ((m = Regex.Match(srcLine, regEx)).Success)
                                            {
                                                curProps.DnsServerList.Add(m.Groups[1].Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // curProps.Name will be empty string if there was no adaptor configurations
                    if(curProps.Name != "")
                    {
                        cfgLst.Add(curProps);
                    }

                    curProps = null;
                }

                retVal = ExeCfg(cfgLst);
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("EXCEPTION: " + e.GetType() + " " + e.Message);
            }

            return retVal;
        }


        /// <summary>
        /// Runs one netsh command per adapter in list order and stops at the first failure, leaving
        /// later adapters unchanged. Returns 1 only if every run succeeded, and 0 on failure or for
        /// an empty list.
        /// </summary>
        static int ExeCfg(List<NetAdaptorProps> aCfgList)
        {
            int retVal = 0;
            string netshOutput = null;
            foreach (NetAdaptorProps cfgObj in aCfgList)
            {
                netshOutput = null;
                retVal = RunNetshCmd(BuildSetAddrCmdArgStr(cfgObj), out netshOutput);

                if (retVal == 0)
                {
                    Console.Error.WriteLine("ERROR: Failed to set interface '"
                        + cfgObj.Name + "'  MESSAGE: " + netshOutput);
                    break;
                }
            }

            return retVal;
        }

        static string BuildSetAddrCmdArgStr(NetAdaptorProps aProps)
        {
            string retVal = "interface ip set address name=\"" + aProps.Name + "\" ";

            if (aProps.DhcpEnabled.ToLower() == "yes")
            {
                retVal += "dhcp";
            }
            else
            {
                retVal += "static " + aProps.Ipv4Address;
                if (aProps.SubnetMask != "NULL")
                {
                    retVal += " " + aProps.SubnetMask;
                }

                if (aProps.DefaultGateway != "NULL")
                {
                    retVal += " " + aProps.DefaultGateway;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Holds one adapter's settings as strings. Every string starts empty and the DNS list
        /// starts empty, so callers can compare with "" and call Add without null checks. The
        /// parsers set the "NULL" marker themselves.
        /// </summary>
        public class NetAdaptorProps
        {
            public string Name { get; set; }
            public string MediaState { get; set; }
            public string DnsSuffix { get; set; }
            public string Descr { get; set; }
            public string PhyAddr { get; set; }
            public string DhcpEnabled { get; set; }
            public string Ipv4Address { get; set; }
            public string SubnetMask { get; set; }
            public string DefaultGateway { get; set; }
            public List<string> DnsServerList { get; set; }

            public NetAdaptorProps()
            {
                Name = "";
                MediaState = "";
                DnsSuffix = "";
                Descr = "";
                PhyAddr = "";
                DhcpEnabled = "";
                Ipv4Address = "";
                SubnetMask = "";
                DefaultGateway = "";
                DnsServerList = new List<string>();
            }
        }

        /// <summary>
        /// Starts netsh.exe hidden with both output streams redirected and blocks until it exits.
        /// Only FormatException and ArgumentException are caught here; any other failure to start,
        /// for example, goes on to the caller, and from there to Main.
        /// </summary>
        static int RunNetshCmd(string aArgStr, out string oOutput)
        {
            int retVal = 0;
            oOutput = null;

            try
            {
                Process netshCmd = new Process();

                ProcessStartInfo prStartInfo = new ProcessStartInfo();

                prStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                prStartInfo.UseShellExecute = false;
                prStartInfo.RedirectStandardOutput = true;
                prStartInfo.RedirectStandardError = true;
                prStartInfo.FileName = @"netsh.exe";
                prStartInfo.Arguments = aArgStr;

                netshCmd.StartInfo = prStartInfo;

                netshCmd.Start();
                netshCmd.WaitForExit();

                // The status is the reverse of the exit code: exit code 0 returns 1 with stdout in
                // oOutput, and any other exit code returns 0 with the stderr text in oOutput. On
                // success stderr is echoed to stdout.
                if (netshCmd.ExitCode == 0)
                {
                    retVal = 1;
                    Console.WriteLine(netshCmd.StandardError.ReadToEnd());
                    oOutput = netshCmd.StandardOutput.ReadToEnd();
                }
                else 
                {
                    string errText = netshCmd.StandardError.ReadToEnd();
                    Console.Error.WriteLine(errText);
                    oOutput = errText;
                }                
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("EXCEPTION: " + e.GetType() + " " + e.Message);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine("EXCEPTION: " + e.GetType() + " " + e.Message);
            }

            return retVal;
        }
    }
}
