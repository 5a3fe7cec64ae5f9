/*
 * Drives UserInfo through a forum round trip against the database: register a user, log in, post,
 * reply to the last listed article, then print the articles, the replies and the article count.
 */
using System;
using System.Data;
using UserInfoLib;

//註冊、登錄、發帖、回帖，再列出結果
class Program
{
    static void Main()
    {
        // The Ticks suffix gives each run a new user name, since registering a taken name throws.
        UserInfo user = new UserInfo { UserName = "demo" + DateTime.Now.Ticks, UserPassword = "pw", UserTitle = "Hello", UserText = "First post", Time = DateTime.Now };
        user.User();
        Console.WriteLine("role: " + user.UserRoot());
        user.InsertText();
        DataTable texts = UserInfo.Sele().Tables["ClassText"];
        // The listing was read after posting, so it includes this run's article; its last row is
        // taken as the one to reply to.
        user.TextID = (int)texts.Rows[texts.Rows.Count - 1]["TextID"];
        user.BackBody = "A reply";
        user.InsertBack();
        foreach (DataRow r in texts.Rows)
            Console.WriteLine("article {0}: {1} by {2}", r["TextID"], r["UserTitle"], r["UserName"]);
        foreach (DataRow r in user.SeleBack().Tables["back"].Rows)
            Console.WriteLine("reply: " + r["BackBody"]);
        Console.WriteLine("articles: " + UserInfo.CountTextSum());
    }
}
