/*
 * Loads the conversion rule file, settles the old database's connection settings and opens a SQL
 * Server connection to that database. ConnectOldDb runs the steps in order: ReadXml validates and
 * deserializes the file, CreateParameter takes settings from the command line or from the file's
 * InformationBefore, CreateInformationBefore converts them back, and WriteXml rewrites the file.
 * Because the settings are saved, a later run without 4 or 6 arguments reuses them.
 */
namespace ZenvoNor.CmdbConverter
{
    using System;
    using System.Data.SqlClient;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    internal class ConvertRulesReader
    {
        /// <summary>
        /// Holds the rule file as last read by ConnectOldDb, with InformationBefore already
        /// replaced by the settings used for the connection.
        /// </summary>
        internal static ConvertSetting convertSetting;

        /// <summary>
        /// Every failure, from an invalid rule file to a refused connection, surfaces as
        /// XmlConnectException with the original as its inner exception. The file is rewritten
        /// before the connection is tried, so the settings are saved even if Open fails.
        /// </summary>
        internal static SqlConnection ConnectOldDb(string RuleFileName, string[] args, out Parameter parameter)
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConnectOldDb start", LogLevel.Device);
                convertSetting = ReadXml(RuleFileName);
                parameter = CreateParameter(args, convertSetting.InformationBefore);
                LogWriter.Information(Converter.GetMethodName(), string.Format("parameter.Instance = {0}, parameter.Version = {1}, parameter.WindowsAuthentication = {2}, parameter.Account = {3}", new object[] { parameter.Instance, parameter.Version.ToString(), parameter.WindowsAuthentication, parameter.Account }));
                convertSetting.InformationBefore = CreateInformationBefore(parameter);
                WriteXml(RuleFileName, convertSetting);
                SqlConnection connection = new SqlConnection(parameter.ConnectionString);
                connection.Open();
                LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
                return connection;
            }
            catch (Exception exception)
            {
                throw new XmlConnectException(Converter.GetMethodName(), exception.Message, exception);
            }
        }

        private static InformationBeforeType CreateInformationBefore(Parameter parameter)
        {
            // WindowsAuthentication is stored as the string "1" or "0", the string form
            // CreateParameter reads back from the file.
            return new InformationBeforeType { Server = parameter.Server, Instance = parameter.Instance, Version = parameter.Version.ToString(), WindowsAuthentication = parameter.WindowsAuthentication ? "1" : "0", Account = parameter.Account, Password = parameter.Password };
        }

        /// <summary>
        /// Six arguments map in order to server, instance, version, Windows-authentication flag,
        /// account and password. Four arguments give the first four with an empty account and
        /// password. Any other count, including zero, falls back to the values saved in the file.
        /// </summary>
        private static Parameter CreateParameter(string[] args, InformationBeforeType ibt)
        {
            if (args.Length == 6)
            {
                return new Parameter(args[0], args[1], "pvminf", args[2], args[3], args[4], args[5]);
            }
            if (args.Length == 4)
            {
                return new Parameter(args[0], args[1], "pvminf", args[2], args[3], string.Empty, string.Empty);
            }
            return new Parameter(ibt.Server, ibt.Instance, "pvminf", ibt.Version, ibt.WindowsAuthentication, ibt.Account, ibt.Password);
        }

        internal static ConvertSetting ReadXml(string filepath)
        {
            LogWriter.Start(Converter.GetMethodName(), filepath, LogLevel.Device);
            XmlSchemaSet schemas = new XmlSchemaSet();
            // The schema path is relative to the working directory, so the program must run from
            // the folder that holds dat.
            schemas.Add(null, Path.Combine(".\\dat", "ConvertRules.xsd"));
            XmlReaderSettings settings = new XmlReaderSettings {
                ValidationType = ValidationType.Schema
            };
            settings.Schemas.Add(schemas);
            settings.ValidationFlags = XmlSchemaValidationFlags.ProcessSchemaLocation;
            settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;

            ConvertSetting objA;
            XmlSerializer serializer = new XmlSerializer(typeof(ConvertSetting));
            using (XmlReader reader = XmlReader.Create(filepath, settings))
            {
                objA = (ConvertSetting) serializer.Deserialize(reader);
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
            return objA;
        }

        private static void WriteXml(string fileName, ConvertSetting convertSetting)
        {
            LogWriter.Start(Converter.GetMethodName(), fileName, LogLevel.Device);
            XmlSerializer serializer = new XmlSerializer(typeof(ConvertSetting));
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                serializer.Serialize(writer, convertSetting);
            }
            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
        }
    }
}
