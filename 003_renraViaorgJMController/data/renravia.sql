-- Create script of the SQL Server token database renraViaDB; SQLManager.createNewRenraViaDatabase runs it
-- (through SQLScriptManager) on a connection open on the server.
-- Source of renravia.jcs: building renraViaorgJMController.csproj (target RenraViaScript) rewrites renravia.jcs
-- whenever this file is newer. Each batch between GO lines becomes one ScriptCommand string after the Int32 script
-- version (SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION); lines starting with -- are left out.
-- Token batches come as XML built by SQLDatabase.TokenXML: <t><c i="index" c="category" h="hash" n="count"/>...</t>
-- Every value comes in as a procedure parameter.

USE [master]
GO
IF EXISTS (SELECT [name] FROM master.dbo.sysdatabases WHERE [name] = N'renraViaDB')
BEGIN
	ALTER DATABASE [renraViaDB] SET SINGLE_USER WITH ROLLBACK IMMEDIATE
	DROP DATABASE [renraViaDB]
END
GO
-- binary collation: tokens differing only in case are different tokens
CREATE DATABASE [renraViaDB] COLLATE Latin1_General_BIN
GO
USE [renraViaDB]
GO
CREATE TABLE [dbo].[Users] (
	[userID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[username] varchar(160) NOT NULL UNIQUE
)
GO
-- the good and bad message counts of each user
CREATE TABLE [dbo].[Counter] (
	[userID] int NOT NULL PRIMARY KEY,
	[Good] int NOT NULL DEFAULT 0,
	[Bad] int NOT NULL DEFAULT 0
)
GO
-- the token counts: a token is its category (level;type:part) and the 64-bit Tiger hash of its name
CREATE TABLE [dbo].[Tokens] (
	[userID] int NOT NULL,
	[Category] varchar(64) NOT NULL,
	[Hash] bigint NOT NULL,
	[Good] int NOT NULL DEFAULT 0,
	[Bad] int NOT NULL DEFAULT 0,
	PRIMARY KEY ([userID], [Category], [Hash])
)
GO
CREATE TABLE [dbo].[MessageControl] (
	[HashID] char(32) NOT NULL,
	[userID] int NOT NULL,
	[Type] int NOT NULL,
	[TokenLevel] smallint NOT NULL,
	[TokenizerData] int NOT NULL,
	PRIMARY KEY ([HashID], [userID])
)
GO
-- properties; userID 0 holds the system properties
CREATE TABLE [dbo].[Info] (
	[key] varchar(54) NOT NULL,
	[value] varchar(255) NULL,
	[userID] int NOT NULL,
	PRIMARY KEY ([key], [userID])
)
GO
-- the ID of the user of this name, created with its counter row on first use
CREATE PROCEDURE [dbo].[NewUserID] @username varchar(160), @ret int OUTPUT AS
SET NOCOUNT ON
SET @ret = NULL
SELECT @ret = [userID] FROM [dbo].[Users] WHERE [username] = @username
IF @ret IS NULL
BEGIN
	INSERT INTO [dbo].[Users] ([username]) VALUES (@username)
	SET @ret = SCOPE_IDENTITY()
	INSERT INTO [dbo].[Counter] ([userID]) VALUES (@ret)
END
GO
-- @type G adds @value to the good messages, B to the bad ones
CREATE PROCEDURE [dbo].[UpdateCounter] @userID int, @value int, @type varchar(2) AS
SET NOCOUNT ON
UPDATE [dbo].[Counter] SET
	[Good] = CASE WHEN @type = 'G' THEN [Good] + @value ELSE [Good] END,
	[Bad] = CASE WHEN @type = 'B' THEN [Bad] + @value ELSE [Bad] END
WHERE [userID] = @userID
GO
-- one row: userID, good count, bad count
CREATE PROCEDURE [dbo].[GetCounter] @userID int AS
SET NOCOUNT ON
SELECT [userID], [Good], [Bad] FROM [dbo].[Counter] WHERE [userID] = @userID
GO
-- the training data of a user: token counts, trained messages and message counts
CREATE PROCEDURE [dbo].[DeleteUserData] @userID int AS
SET NOCOUNT ON
DELETE FROM [dbo].[Tokens] WHERE [userID] = @userID
DELETE FROM [dbo].[MessageControl] WHERE [userID] = @userID
UPDATE [dbo].[Counter] SET [Good] = 0, [Bad] = 0 WHERE [userID] = @userID
GO
CREATE PROCEDURE [dbo].[GetTokenCount] @userID int, @res int OUTPUT AS
SET NOCOUNT ON
SELECT @res = COUNT(*) FROM [dbo].[Tokens] WHERE [userID] = @userID
GO
-- a row (index, good, bad) for each token of the batch that has counts
CREATE PROCEDURE [dbo].[XMLQuery] @data text, @userID int AS
SET NOCOUNT ON
DECLARE @doc int
EXEC sp_xml_preparedocument @doc OUTPUT, @data
SELECT x.[i], t.[Good], t.[Bad]
FROM OPENXML(@doc, '/t/c', 1) WITH ([i] int, [c] varchar(64), [h] bigint) x
JOIN [dbo].[Tokens] t ON t.[userID] = @userID AND t.[Category] = x.[c] AND t.[Hash] = x.[h]
EXEC sp_xml_removedocument @doc
GO
-- adds count * @value to the good (@mood G) or bad (@mood B) count of each token of the batch, never below 0;
-- a negative @value forgets and adds no new token
CREATE PROCEDURE [dbo].[XMLLearn] @data text, @userID int, @value int, @mood varchar(1) AS
SET NOCOUNT ON
DECLARE @doc int
EXEC sp_xml_preparedocument @doc OUTPUT, @data
SELECT [c], [h], SUM([n]) * @value AS [n] INTO #batch
FROM OPENXML(@doc, '/t/c', 1) WITH ([c] varchar(64), [h] bigint, [n] int) GROUP BY [c], [h]
EXEC sp_xml_removedocument @doc
INSERT INTO [dbo].[Tokens] ([userID], [Category], [Hash])
SELECT @userID, b.[c], b.[h] FROM #batch b
WHERE @value > 0 AND NOT EXISTS (SELECT * FROM [dbo].[Tokens] t WHERE t.[userID] = @userID AND t.[Category] = b.[c] AND t.[Hash] = b.[h])
UPDATE t SET
	[Good] = CASE WHEN @mood = 'G' THEN CASE WHEN t.[Good] + b.[n] < 0 THEN 0 ELSE t.[Good] + b.[n] END ELSE t.[Good] END,
	[Bad] = CASE WHEN @mood = 'B' THEN CASE WHEN t.[Bad] + b.[n] < 0 THEN 0 ELSE t.[Bad] + b.[n] END ELSE t.[Bad] END
FROM [dbo].[Tokens] t JOIN #batch b ON t.[userID] = @userID AND t.[Category] = b.[c] AND t.[Hash] = b.[h]
DROP TABLE #batch
GO
