-- Tables and stored procedures of the forum, for SQL Server
CREATE TABLE Users (
    UserName nvarchar(50) PRIMARY KEY,
    UserPassword nvarchar(50) NOT NULL,
    UserQQ int, UserMsn nvarchar(50), UserAddress nvarchar(100), UserEmail nvarchar(50),
    UserTel nvarchar(50), UserYeah nvarchar(50), UserAge int,
    UserLable nvarchar(200), UserImage nvarchar(200),
    UserRoot char(1) NOT NULL
);
CREATE TABLE ClassText (
    TextID int IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(50) NOT NULL,
    UserTitle nvarchar(100), UserText nvarchar(4000), UserData datetime
);
CREATE TABLE BackText (
    BackID int IDENTITY(1,1) PRIMARY KEY,
    TextID int NOT NULL, UserName nvarchar(50), BackBody nvarchar(4000)
);
CREATE TABLE GG (GGText nvarchar(4000) NOT NULL);
INSERT INTO GG VALUES ('');
CREATE TABLE SumUser (CountUser int NOT NULL);
INSERT INTO SumUser VALUES (0);
GO
CREATE PROCEDURE CreateUser @UserName nvarchar(50), @UserPassword nvarchar(50),
    @UserQQ int = NULL, @UserMsn nvarchar(50) = NULL, @UserAddress nvarchar(100) = NULL,
    @UserEmail nvarchar(50) = NULL, @UserTel nvarchar(50) = NULL, @UserYeah nvarchar(50) = NULL,
    @UserAge int = NULL, @UserLable nvarchar(200) = NULL, @UserImage nvarchar(200) = NULL
AS
INSERT INTO Users VALUES (@UserName, @UserPassword, @UserQQ, @UserMsn, @UserAddress, @UserEmail,
    @UserTel, @UserYeah, @UserAge, @UserLable, @UserImage, '0');
GO
CREATE PROCEDURE SeleNameUser @UserName nvarchar(50)
AS
SELECT UserName FROM Users WHERE UserName = @UserName;
GO
CREATE PROCEDURE UserProc @UserName nvarchar(50), @UserPassword nvarchar(50), @UserRoot char(1) OUTPUT
AS
SELECT @UserRoot = UserRoot FROM Users WHERE UserName = @UserName AND UserPassword = @UserPassword;
GO
CREATE PROCEDURE UpdateUser @UserName nvarchar(50), @UserPassword nvarchar(50),
    @UserLable nvarchar(200) = NULL, @UserImage nvarchar(200) = NULL
AS
UPDATE Users SET UserLable = @UserLable, UserImage = @UserImage
WHERE UserName = @UserName AND UserPassword = @UserPassword;
GO
CREATE PROCEDURE seleUpdateUser @UserName nvarchar(50)
AS
SELECT UserName, UserQQ, UserMsn, UserAddress, UserEmail, UserTel, UserYeah, UserAge, UserLable, UserImage
FROM Users WHERE UserName = @UserName;
GO
CREATE PROCEDURE InsertText @UserName nvarchar(50), @UserTtitle nvarchar(100) = NULL,
    @UserText nvarchar(4000) = NULL, @UserData datetime
AS
INSERT INTO ClassText (UserName, UserTitle, UserText, UserData)
VALUES (@UserName, @UserTtitle, @UserText, @UserData);
GO
CREATE PROCEDURE TextSelect
AS
SELECT * FROM ClassText;
GO
CREATE PROCEDURE UpdateClassText @TextID int, @UserText nvarchar(4000) = NULL, @UserData datetime
AS
UPDATE ClassText SET UserText = @UserText, UserData = @UserData WHERE TextID = @TextID;
GO
CREATE PROCEDURE deleText @TextID int
AS
DELETE FROM BackText WHERE TextID = @TextID;
DELETE FROM ClassText WHERE TextID = @TextID;
GO
CREATE PROCEDURE CountText
AS
SELECT COUNT(*) FROM ClassText;
GO
CREATE PROCEDURE BackTable @TextID int, @UserName nvarchar(50), @BackBody nvarchar(4000) = NULL
AS
INSERT INTO BackText (TextID, UserName, BackBody) VALUES (@TextID, @UserName, @BackBody);
GO
CREATE PROCEDURE SeleBack @TextID int
AS
SELECT * FROM BackText WHERE TextID = @TextID;
GO
CREATE PROCEDURE seleGG
AS
SELECT GGText FROM GG;
GO
CREATE PROCEDURE UpdateGG @userText nvarchar(4000)
AS
UPDATE GG SET GGText = @userText;
GO
CREATE PROCEDURE UpdateSumUser @CountUser int
AS
UPDATE SumUser SET CountUser = @CountUser;
GO
CREATE PROCEDURE SeleUserSum
AS
SELECT CountUser FROM SumUser;
GO
CREATE PROCEDURE NameUser
AS
SELECT UserName FROM Users;
GO
