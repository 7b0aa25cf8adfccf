/*
 * Describes one ping destination (an IP address, given directly or read from the executable's app
 * settings, or else a domain) along with its timeout and the number of failures it may take.
 * Callers update Failures and read Failed, and both pingers try IPAddress before Domain.
 */
using System;
using System.Linq;
using System.Net;
using System.Configuration;
using System.Windows.Forms;
using Norlario.Logging;

namespace Norlario.Network.Messaging
{
    public class PingTarget
    {
        private string _ipAppKey;
        private string _description;
        private int _allowedFailures = 3;
        private int _timeout = 240;
        private IPAddress _ipAddress;
        private int _failures;
        private Configuration config;
        private string _labelName;
        private WebDomain _domain;

        public string LabelName
        {
            get
            {
                // Without an explicit name, spaces in the description become underscores, so "Main
                // Router" gives "label_Main_Router".
                return _labelName != null ? _labelName : 
                    "label_" + String.Join("_", _description.Split(' '));
            }
            set { _labelName = value; }
        }

        public WebDomain Domain
        {
            get { return _domain; }
        }

        public int Failures 
        { 
            get { return _failures; }
            set { _failures = value; }
        }

        public bool Failed
        {
            get
            {
                // The threshold is inclusive: with 3 allowed failures, the third failure makes
                // this true.
                return _failures >= _allowedFailures;
            }
        }

        public string Description
        {
            get { return _description; }
        }
        public int Timeout
        {
            get { return _timeout; }
        }

        public IPAddress IPAddress
        {
            get { return _ipAddress; }
        }

        public PingTarget(string appConfigKey, string description, int allowedFailures, int timeout) {
            _ipAppKey = appConfigKey;
            _description = description;
            _allowedFailures = allowedFailures;
            _timeout = timeout;

            // Reads the named key from the running executable's configuration; a missing key or a
            // value that is not an IP address makes construction throw.
            config = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
            _ipAddress = IPAddress.Parse(config.AppSettings.Settings[appConfigKey].Value);
            Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Debug, "Initializing PingTarget " + description + " with IP Address " + _ipAddress.ToString());

        }
        /// <summary>
        /// Leaves Domain null, so the given address is the one pinged.
        /// </summary>
        public PingTarget(IPAddress ip, string desc, int fails, int timeout)
        {
            _ipAddress = ip;
            _description = desc;
            _allowedFailures = fails;
            _timeout = timeout;
        }

        /// <summary>
        /// Leaves the IP address null, so the pingers fall through to the domain.
        /// </summary>
        public PingTarget(WebDomain domain, string desc, int fails, int timeout)
        {
            _domain = domain;
            _description = desc;
            _allowedFailures = fails;
            _timeout = timeout;
        }
    }
}
