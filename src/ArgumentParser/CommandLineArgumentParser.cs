/*
 * Holds a fixed table of named startup parameters, fills it from key/value input and publishes the
 * results to EnvironmentData. One lazily created shared instance builds the table once in its
 * constructor. Either Parse overload writes values by key and rejects unknown keys, then
 * SetParameters copies non-empty values into EnvironmentData and derives SHORT_TAX_YEAR. The table
 * is never reset, so values from an earlier Parse call stay unless a later call overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Ttd.Views.ArgumentParser
{
    public class CommandLineArgumentParser
    {
        /// <summary>
        /// Log tag is the type's full name.
        /// </summary>
        private static readonly string TAG = typeof(CommandLineArgumentParser).ToString();
        private static CommandLineArgumentParser instance;
        private static object instanceLock = new object();
        private Dictionary<string, ParamKey> appParameters;

        /// <summary>
        /// Creation happens under the lock so that concurrent first calls still build only one
        /// instance and one parameter table.
        /// </summary>
        public static CommandLineArgumentParser GetInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new CommandLineArgumentParser();
                }
            }

            return instance;
        }

        /// <summary>
        /// The constructor is private so the table is built only through GetInstance.
        /// </summary>
        private CommandLineArgumentParser()
        {
            ConstructParamIdentifiers();
        }

        /// <summary>
        /// A null or empty list throws. An unknown key throws partway through the loop, so earlier
        /// entries keep their new values and SetParameters does not run. For a repeated key the
        /// later value wins. Keys match case-sensitively because the dictionary uses the default
        /// string comparer.
        /// </summary>
        public void Parse(List<KeyValuePair<string, string>> arguments)
        {
            if (arguments == null || !arguments.Any())
            {
                Log.Fatal(TAG, "Number of parameters not supported or no parameters passed");
                throw new Exception("Number of parameters not supported or no parameters passed");
            }

            foreach (KeyValuePair<string, string> arg in arguments)
            {
                Trace.WriteLine(arg.Key + " : " + arg.Value);
                if (appParameters.ContainsKey(arg.Key))
                {
                    appParameters[arg.Key].Value = arg.Value;
                }
                else
                {
                    Log.Fatal(TAG, "Parameter not supported - " + arg.Key);
                    throw new Exception("Parameter not supported - " + arg.Key);
                }
            }

            SetParameters();
        }

        /// <summary>
        /// Expects alternating keys and values. For example {"PRODLANG","FR","Platform","x64"}
        /// gives two pairs. An odd or zero length throws before any value is stored.
        /// </summary>
        public void Parse(string[] arguments)
        {
            if ((arguments.Length % 2) == 0 && arguments.Length != 0)
            {
                // Stepping by two over an even length keeps i + 1 in range.
                for (int i = 0; i < arguments.Length - 1; i += 2)
                {
                    Trace.WriteLine(arguments[i] + " : " + arguments[i + 1]);
                    if (appParameters.ContainsKey(arguments[i])){
                        appParameters[arguments[i]].Value = arguments[i + 1];
                    }
                    else
                    {
                        Log.Fatal(TAG, "Parameter not supported - " + arguments[i]);
                        throw new Exception("Parameter not supported - " + arguments[i]);
                    }
                }
            }
            else
            {
                Log.Fatal(TAG, "Odd Number of parameters not supported or no parameters passed");
                throw new Exception("Odd Number of parameters not supported or no parameters passed");
            }

            SetParameters();
        }

        /// <summary>
        /// UpdateEnvironment must run first so that TAX_YEAR is already in EnvironmentData when
        /// SetShortTaxYear reads it.
        /// </summary>
        private void SetParameters()
        {
            UpdateEnvironment();
            SetShortTaxYear();
            Log.Info(TAG, "Arguments parsed");
        }

        /// <summary>
        /// Only a four-character value is shortened, to its last two characters; for example "1234"
        /// becomes "34". Any other length leaves SHORT_TAX_YEAR as it was.
        /// </summary>
        private void SetShortTaxYear()
        {
            String taxYear = EnvironmentData.GetValue("TAX_YEAR");

            if(taxYear.Length == 4)
            {

                EnvironmentData.SetValue("SHORT_TAX_YEAR", taxYear.Substring(2));
            }
        }
        /// <summary>
        /// Uses Value, which applies defaults, so PRODLANG is written as "EN" even when it was
        /// never passed. Keys whose value is still empty are only logged, and EnvironmentData keeps
        /// whatever it already held for them.
        /// </summary>
        private void UpdateEnvironment()
        {
            foreach (string apid in appParameters.Keys)
            {
                if (!string.IsNullOrEmpty(appParameters[apid].Value))
                {
                    EnvironmentData.SetValue(apid, appParameters[apid].Value);
                }
                else
                {
                    Log.Info(TAG, "Environment Variable not set for - " + apid);
                }
            }
        }

        /// <summary>
        /// These keys are the complete accepted set. They must stay distinct, including the value
        /// of EnvironmentData.SourceApplicationKey, because Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        private void ConstructParamIdentifiers()
        {
            appParameters = new Dictionary<string, ParamKey>();
            appParameters.Add("License", new ParamKey());
            appParameters.Add("PRODTYPE", new ParamKey());
            appParameters.Add("ApplicationShortName", new ParamKey(null, "TT"));
            appParameters.Add("Platform", new ParamKey());
            appParameters.Add("TAX_YEAR", new ParamKey());
            appParameters.Add("PRODSKU", new ParamKey());
            appParameters.Add("PRODUFSKU", new ParamKey());
            appParameters.Add("PRODVER", new ParamKey());
            appParameters.Add("IEVER", new ParamKey());
            appParameters.Add("PRODBUILD", new ParamKey());
            appParameters.Add("PRODLANG", new ParamKey(null, "EN"));
            appParameters.Add("PRODCOUNTRY", new ParamKey(null, "CA"));
            appParameters.Add("FailedIA", new ParamKey());
            appParameters.Add("FailedInstall", new ParamKey());
            appParameters.Add("BackupInstall", new ParamKey());
            appParameters.Add("MachineCode", new ParamKey());
            appParameters.Add(EnvironmentData.SourceApplicationKey, new ParamKey());
            appParameters.Add("OfferingId",new ParamKey()); 
            appParameters.Add("AppToken", new ParamKey());
            appParameters.Add("ActivateClientURL", new ParamKey());
            appParameters.Add("BearerTokenURL", new ParamKey());
            appParameters.Add("EntitledProductActivationsAPI", new ParamKey());
            appParameters.Add("EntitledProductsAPI", new ParamKey());
            appParameters.Add("ICPEnvironment", new ParamKey());
            appParameters.Add("AppstreamSKU", new ParamKey());
        }

        /// <summary>
        /// Pairs the value that was passed with an optional default and an optional pattern that
        /// both setters check.
        /// </summary>
        internal class ParamKey
        {
            private string paramValue;
            private string defaultValue;

            /// <summary>
            /// When this is non-null, both setters throw for any value the pattern does not match.
            /// </summary>
            internal Regex regEx;
            internal string Value
            {
                get
                {
                    // The default wins when the passed value is empty or equals the default
                    // ignoring case. With default "EN", the input "en" returns "EN" and "FR"
                    // returns "FR". Without a default the raw value, possibly null, is returned.
                    if (!string.IsNullOrEmpty(DefaultValue) && (string.IsNullOrEmpty(paramValue) || paramValue.ToLower() == DefaultValue.ToLower()))
                    {
                        return DefaultValue;
                    }
                    return paramValue;
                }
                set
                {
                    if (regEx != null)
                    {
                        if (regEx.IsMatch(value))
                        {
                            paramValue = value;
                        }
                        else
                        {
                            Log.Fatal(TAG, "Format of ParameterValue " + value + " is not valid");
                            throw new Exception("Format of ParameterValue " + value + " is not valid");
                        }
                    }
                    else
                    {
                        paramValue = value;
                    }
                }
            }

            /// <summary>
            /// Validated against the same pattern as Value.
            /// </summary>
            internal string DefaultValue
            {
                get
                {
                    return defaultValue;
                }
                set
                {
                    if (regEx != null)
                    {
                        if (regEx.IsMatch(value))
                        {
                            defaultValue = value;
                        }
                        else
                        {
                            Log.Fatal(TAG, "Format of ParameterValue " + value + " is not valid");
                            throw new Exception("Format of ParameterValue " + value + " is not valid");
                        }
                    }
                    else
                    {
                        defaultValue = value;
                    }
                }
            }

            /// <summary>
            /// The pattern is assigned before DefaultValue so that the default is checked against
            /// it. A null or empty default leaves defaultValue null.
            /// </summary>
            internal ParamKey(Regex regEx = null, string defaultValue = null)
            {
                this.regEx = regEx;
                if (!string.IsNullOrEmpty(defaultValue))
                {
                    DefaultValue = defaultValue;
                }
            }
        }
    }
}
