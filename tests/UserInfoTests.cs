/*
 * xUnit tests that run UserInfo against a live database, one forum feature per test: registration
 * and name lookup, login roles, profile updates, posting, editing and deleting articles, replies,
 * and the notice board and counter. Register and Article are the shared helpers. Tests check
 * results by reading them back through the listing methods, not only by return values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using UserInfoLib;
using Xunit;

public class UserInfoTests
{
    //each test registers its own user, so tests share the database without meeting
    private static UserInfo Register(string password = "pw")
    {
        // A 12-hex-character slice of a GUID keeps names distinct across runs; the QQ value 123 is
        // read back in the profile test.
        UserInfo user = new UserInfo { UserName = "u" + Guid.NewGuid().ToString("N").Substring(0, 12), UserPassword = password, UserQQ = 123, UserAge = 20, UserEmail = "a@b.c" };
        user.User();
        return user;
    }

    //the one article this test's user posted, as TextSelect lists it
    private static DataRow Article(UserInfo user)
    {
        // Single throws if the user has zero or several articles, so each caller must have posted
        // exactly once.
        return UserInfo.Sele().Tables["ClassText"].Rows.Cast<DataRow>().Single(r => (string)r["UserName"] == user.UserName);
    }

    [Fact]
    public void RegisterThenNameIsTaken()
    {
        UserInfo user = Register();
        Assert.Equal(user.UserName, user.SeleUserName());
        // A second registration under the same name surfaces as a SqlException.
        Assert.Throws<SqlException>(() => user.User());
        Assert.Null(new UserInfo { UserName = "nobody" }.SeleUserName());
        Assert.Contains(user.UserName, UserInfo.SeleUser().Tables["User"].Rows.Cast<DataRow>().Select(r => r["UserName"]));
    }

    [Fact]
    public void LoginGivesRoleOnlyForRightPassword()
    {
        UserInfo user = Register("secret");
        // A correct password gives a new user role "0"; a wrong one gives the empty string.
        Assert.Equal("0", user.UserRoot());
        user.UserPassword = "wrong";
        Assert.Equal("", user.UserRoot());
    }

    [Fact]
    public void UpdateChangesProfileOnlyWithRightPassword()
    {
        UserInfo user = Register();
        user.UserLable = "hello";
        user.UserImage = "me.png";
        user.Update();
        user.UserPassword = "wrong";
        user.UserLable = "hacked";
        // This update uses a wrong password, so the earlier values must remain.
        user.Update();
        DataRow row = user.SeleUpdate().Tables["table"].Rows[0];
        Assert.Equal("hello", row["UserLable"]);
        Assert.Equal("me.png", row["UserImage"]);
        Assert.Equal(123, row["UserQQ"]);
    }

    [Fact]
    public void ArticlesArePostedEditedCountedAndDeleted()
    {
        UserInfo user = Register();
        // Counts are compared against before, because other tests post into the same database.
        int before = UserInfo.CountTextSum();
        user.UserTitle = "title";
        user.UserText = "body";
        user.Time = new DateTime(2026, 1, 2, 3, 4, 5);
        Assert.Equal(1, user.InsertText());
        Assert.Equal(before + 1, UserInfo.CountTextSum());
        DataRow row = Article(user);
        Assert.Equal("title", row["UserTitle"]);
        // Whole-second times are used so the value read back compares equal.
        Assert.Equal(user.Time, row["UserData"]);

        user.TextID = (int)row["TextID"];
        user.UserText = "edited";
        user.Time = new DateTime(2026, 2, 3);
        user.UpdateText();
        row = Article(user);
        Assert.Equal("edited", row["UserText"]);
        Assert.Equal(user.Time, row["UserData"]);

        user.DeleText();
        Assert.Equal(before, UserInfo.CountTextSum());
    }

    [Fact]
    public void RepliesBelongToTheirArticle()
    {
        UserInfo user = Register();
        user.UserTitle = "t";
        user.Time = DateTime.Today;
        user.InsertText();
        user.TextID = (int)Article(user)["TextID"];
        user.BackBody = "first!";
        Assert.Equal(1, user.InsertBack());
        DataTable back = user.SeleBack().Tables["back"];
        Assert.Equal("first!", Assert.Single(back.Rows.Cast<DataRow>())["BackBody"]);
        user.DeleText();
        // Deleting the article also removes its replies, so the reply listing comes back empty.
        Assert.Empty(user.SeleBack().Tables["back"].Rows);
    }

    [Fact]
    public void NoticeBoardAndOnlineCountAreStored()
    {
        // The notice text and the counter are shared values rather than per-user rows, so each
        // assertion reads back what was just stored.
        new UserInfo { UserText = "welcome" }.UpdateGG();
        Assert.Equal("welcome", UserInfo.SeleGG());
        // The TextID given to UpdateSum is the value CountText later returns.
        new UserInfo { TextID = 7 }.UpdateSum();
        Assert.Equal(7, UserInfo.CountText());
    }
}
