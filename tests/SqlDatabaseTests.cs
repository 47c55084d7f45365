/*
 * Checks the SQL Server database type without contacting a server. The first test loads the binary
 * create script through SQLScriptManager and rejects a version one higher than required. It then
 * reads the same file again, one command at a time, and checks that the expected database, tables
 * and procedures are there. The second test builds a small token matrix and checks the XML that
 * SQLDatabase.TokenXML writes for it, along with the list of tokens that call fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using _veltavo.org.Database.SQL;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
using Xunit;

namespace Tests
{
    // The SQL Server database type, as far as it runs without a server: its create script and its token batches.
    public class SqlDatabaseTests
    {
        [Fact]
        public void CreateScriptLoadsIntoTheCommandsSqlManagerNeeds()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "renravia.jcs");   // copied from 003's data/
            var manager = new SQLScriptManager(new SqlConnection());
            // Loading at exactly the required version must succeed; the next line uses a fresh
            // manager so the failing load does not touch the one counted below.
            manager.Load(file, SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION);
            Assert.Throws<InvalidDataException>(() => new SQLScriptManager(new SqlConnection()).Load(file, SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION + 1));

            var commands = new List<ScriptCommand>();   // the commands as Load reads them
            using (var br = new BinaryReader(File.OpenRead(file)))
                for (br.ReadInt32(); br.BaseStream.Position < br.BaseStream.Length; ) commands.Add(ScriptCommand.create(br));
            // The count read by hand has to match what the manager kept, so Load neither drops nor
            // adds commands.
            Assert.Equal(manager.Count, commands.Count);

            Assert.Contains(commands, c => c.Type == "CREATE" && c.Object == "DATABASE" && c.GetSQL().Contains("[renraViaDB]"));
            Assert.Contains(commands, c => c.Type == "USE" && c.GetSQL() == "USE [renraViaDB]");
            foreach (var table in new[] { "MessageControl", "Info", "Tokens", "Counter" })
                Assert.Contains(commands, c => c.Object == "TABLE" && c.GetSQL().StartsWith("CREATE TABLE [dbo].[" + table + "]"));
            // Each procedure is matched by the start of its CREATE statement, so a procedure that
            // is only altered or dropped would not count.
            foreach (var proc in new[] { "NewUserID", "UpdateCounter", "GetCounter", "DeleteUserData", "GetTokenCount", "XMLQuery", "XMLLearn" })
                Assert.Contains(commands, c => c.Object == "PROCEDURE" && c.GetSQL().StartsWith("CREATE PROCEDURE [dbo].[" + proc + "]"));
        }

        [Fact]
        public void TokenXmlHoldsTheMatrixTokens()
        {
            var matrix = new ClassifyerMatrix();
            var cheap = new msgToken("cheap", messagePart.BODY);
            var offer = new doubleToken("cheap & offer", messagePart.SUBJECT);
            matrix.Add(cheap);
            matrix.Add(new msgToken("cheap", messagePart.BODY));
            matrix.Add(offer);

            var picked = new ArrayList();
            var doc = new XmlDocument();
            doc.LoadXml(SQLDatabase.TokenXML(matrix, true, picked));
            // There are only two rows: the merged "cheap" and the subject-part "offer".
            var rows = doc.SelectNodes("/t/c").Cast<XmlElement>().ToList();
            Assert.Equal(2, rows.Count);
            foreach (var row in rows)
            {
                // The i attribute is a position in picked, which TokenXML appends to as it writes
                // each row.
                var token = (classifyer)picked[int.Parse(row.GetAttribute("i"))];
                Assert.Equal(token.Category, row.GetAttribute("c"));
                Assert.Equal(token.GetHash64(), long.Parse(row.GetAttribute("h")));
                // The n attribute carries the matrix count, here 2 for "cheap" and 1 for "offer".
                Assert.Equal(matrix[token], int.Parse(row.GetAttribute("n")));
            }
            Assert.Equal(2, matrix[cheap]);
            Assert.Contains(offer, picked.Cast<classifyer>());

            // a query leaves out tokens already calculated
            offer.Calculation = new ClassifyerProbability(0.9, new TokenCount());
            picked.Clear();
            // With false and a calculation set on offer, the subject token is left out of the XML,
            // so only "cheap" reaches picked.
            Assert.DoesNotContain("SUBJECT", SQLDatabase.TokenXML(matrix, false, picked));
            Assert.Equal(new[] { cheap }, picked.Cast<classifyer>());
        }
    }
}
