/*
 * Stores user and post values in private fields, then sends them to named stored procedures.
 * Callers set the properties a call needs, then call a method. Each method reads the fields at
 * that moment, puts them into a SqlParameter array, and runs the procedure. The run goes through
 * an IDataAccess that Factory creates for SQL Server, using the connection string from ConfigFile.
 * Every method asks for a new IDataAccess, so nothing is kept between calls except the field
 * values on the instance. The static methods use no fields and pass null in place of a parameter
 * array.
 */
using System;
using System.Data.SqlClient; 
using System.Data;   //引用DataSet的名字空間 命定義法
using DataAccessLib;


namespace UserInfoLib
{
    //業務類
    public class UserInfo
    {

        //添加用戶信息
        public void User()
        {
           
            //定義一個通用的IdataAccess接口的實例
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // All eleven profile fields are sent as they stand, and nothing checks them first. A
            // field that was never set goes out with its default: null for a string, 0 for userqq
            // or userage.
            SqlParameter[] coll = {
                                      new SqlParameter("@UserName",username),
                                      new SqlParameter("@UserPassword",userpassword),
                                      new SqlParameter("@UserQQ",userqq),
                                      new SqlParameter("@UserMsn",usermsn),
                                      new SqlParameter("@UserAddress",useraddress),
                                      new SqlParameter("@UserEmail",useremail),
                                      new SqlParameter("@UserTel",usertel),
                                      new SqlParameter("@UserYeah",useryeah),
                                      new SqlParameter("@UserAge",userage),
                                      new SqlParameter("@UserLable",userlable),
                                      new SqlParameter("@UserImage",userimage)
                                      
                                  };
            //調用IdataAccess接口提供的ExcuteProc方法
            da.ExcuteProc("CreateUser", coll);
        }
        //判斷是否有用戶的
        public string SeleUserName()
        {
            // This check sends only username, so set UserName before calling it.
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            SqlParameter[] coll = { 
                                      new SqlParameter("@UserName",username)
                                  };
            // The scalar result is cast to string before it is returned.
            return (string)da.ExecuteProcScalar("SeleNameUser", coll);
        }
        //取料
        public int UserQQ
        {
            get { return userqq; }
            set { userqq = value; }
        }
        public string UserMsn
        {
            get { return usermsn; }
            set { usermsn = value; }
        }
        public string UserAddress
        {
            get { return useraddress; }
            set { useraddress = value; }
        }
        public string UserEmail
        {
            get { return useremail; }
            set { useremail = value; }
        }
        public string YserTel
        {
            get { return usertel; }
            set { usertel = value; }
        }
        public string UserYeah
        {
            get { return useryeah; }
            set { useryeah = value; }
        }
        public int UserAge
        {
            get { return userage; }
            set { userage = value; }
        }
        public string UserLable
        {
            get { return userlable; }
            set { userlable = value; }
        }
        /// <summary>
        /// Update() sends this value together with UserLable.
        /// </summary>
        public string UserImage
        {
            get { return userimage; }
            set { userimage = value; }
        }
        
        //显示出文章，设置者用
        public static DataSet Sele()
        {
            //定义一个通用的IdataAccess接口的实例
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            //调用IdataAccess接口提供的GetDataSetFromExcuteProc方法
           return da.GetDataSetFromExcuteProc("TextSelect", "ClassText", null);
            
        }
        //根据用户名和密码返回其权限
        public  string UserRoot()
        {
            //定义一个通用的IdataAccess接口的实例
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            //存储过程需要的参数
            SqlParameter[] coll = {
                                      new SqlParameter("@UserName",username),
                                      new SqlParameter("@UserPassword",userpassword),
                                      new SqlParameter("@UserRoot",System.Data.SqlDbType.Char,1)
                                  };
            //Output参数
            coll[2].Direction = ParameterDirection.Output;
            //调用IdataAccess接口提供的UserRoot方法
           return  da.UserRoot("UserProc", coll);
            
        }
        //修改用userImage和lable等
        public void Update()
        {
            //定义一个通用的IdataAccess接口的实例
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // Besides the label and image, username and userpassword are also sent, so UserName
            // and UserPassword must be set for this update.
            SqlParameter[] coll = {
                                      new SqlParameter("@UserName",username),
                                      new SqlParameter("@UserPassword",userpassword),
                                      new SqlParameter("@UserLable",userlable),
                                      new SqlParameter("@UserImage",userimage)
                                  };
            //调用IdataAccess接口提供的ExcuteProc方法
            da.ExcuteProc("UpdateUser", coll);
        }
        //显示用户信息
        public DataSet SeleUpdate()
        {
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            SqlParameter[] coll = { 
                                      new SqlParameter("@UserName",username)
                                  };

            // Uses the same single username parameter as SeleUserName, but returns a DataSet
            // instead of a scalar.
            return da.GetDataSetFromExcuteProc("seleUpdateUser", "table", coll);
        }

        //插入文章
        public int InsertText()
        {
          
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // The time field is sent as @UserData. If Time was never set, DateTime.MinValue goes
            // to the procedure.
            SqlParameter[] coll = { 
                                      new SqlParameter("@UserName",username),
                                      new SqlParameter("@UserTtitle",usertitle),
                                      new SqlParameter("@UserText",usertext),
                                      new SqlParameter("@UserData",time)
                                      
                                  };
            // Unlike User() and Update(), this method returns the int from ExcuteProc rather than
            // discarding it.
            return da.ExcuteProc("InsertText", coll);


        }
        //体现回贴
        public DataSet SeleBack()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// The post is chosen only by textID, so set TextID first.
			SqlParameter[] coll = {
									  new SqlParameter("@TextID",textID)
								  };
            return da.GetDataSetFromExcuteProc("SeleBack", "back", coll);
        }
        //添加回帖
        public int InsertBack()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// A reply links three fields: textID for the post, username for the writer, and
			// backbody for the reply text.
			SqlParameter[] coll = {
									  new SqlParameter("@TextID",textID),
									  new SqlParameter("@UserName",username),
									  new SqlParameter("@BackBody",backbody)
								  };
			return da.ExcuteProc("BackTable", coll);
        }
        //修改文章
        public void UpdateText()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// Only textID, usertext and time are sent. The username is not part of this update.
			SqlParameter[] coll = {
									  new SqlParameter("@TextID",textID),
									  new SqlParameter("@UserText",usertext),
									  new SqlParameter("@UserData",time)
								  };
			da.ExcuteProc("UpdateClassText", coll);
        }
        //用戶人數
        public static int CountText()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// Static call with a null parameter array. The scalar result is cast to Int32.
			return (Int32)da.ExecuteProcScalar("SeleUserSum", null);
        }
        //帖子數量
        public static int CountTextSum()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// Same pattern as CountText, but runs the CountText procedure.
			return (Int32)da.ExecuteProcScalar("CountText", null);
        }

        public static string SeleGG()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// Static read with no parameters. The scalar result is cast to string.
			return (string)da.ExecuteProcScalar("seleGG", null);
        }
        //刪除帖子
        public void DeleText()
        {
		IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer,ConfigFile.stringConnection);
			// Deletes by textID alone, with no username or password sent.
			SqlParameter[] coll = {
									  new SqlParameter("@TextID",textID)
								  };
			da.ExcuteProc("deleText", coll);
        }
        //現實在線用戶
        public static DataSet SeleUser()
        {
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // Static call with null parameters that returns the NameUser result as a DataSet.
            return da.GetDataSetFromExcuteProc("NameUser", "User", null);
        }
        //在線人數
        public void UpdateSum()
        {
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // The value sent as @CountUser is the textID field. A caller must set TextID to the
            // count before calling. For example, set TextID = 5 and then call UpdateSum() to send
            // 5.
            SqlParameter[] coll = {
                                      new SqlParameter("@CountUser",textID)
                                  };
            da.ExcuteProc("UpdateSumUser", coll);
        }
        //修改公告欄
        public void UpdateGG()
        {
            IDataAccess da = Factory.GetDBAccess(AccessDBType.SqlServer, ConfigFile.stringConnection);
            // Sends usertext, the same field that InsertText and UpdateText use. Set UserText to
            // the new notice text before calling.
            SqlParameter[] coll = {
                                      new SqlParameter("@userText",usertext)
                                  };
            da.ExcuteProc("UpdateGG", coll);
        }


        //定義理由成員變數
        private int userqq;//在線QQ
        private string usermsn;//MSN
        private string useraddress;//地址
        private string useremail;//email
        private string usertel;//電話
        private string useryeah;//來自
        private int userage;//用戶年齡
        private string userlable;//用戶簽名、個性
        private string userimage;//用戶上傳的頭像、圖片
        private string backbody;
        /// <summary>
        /// textID is shared by SeleBack, InsertBack, UpdateText and DeleText, which use it to pick
        /// a post, and by UpdateSum, which sends it as a count. A value left over from one call is
        /// reused by the next.
        /// </summary>
        private int textID;
        private DateTime time;
        private string usertitle;//標題
        private string usertext;//內容
        /// <summary>
        /// username is sent by most instance methods. The exceptions are UpdateText, DeleText,
        /// SeleBack, UpdateSum and UpdateGG.
        /// </summary>
        private string username;
        /// <summary>
        /// userpassword is sent by User, UserRoot and Update.
        /// </summary>
        private string userpassword;

        public string BackBody
        {
            get { return backbody; }
            set { backbody = value; }
        }
        
        /// <summary>
        /// Sets textID, which serves as a post id in most methods but as a count in UpdateSum.
        /// </summary>
        public int TextID
        {
            get { return textID; }
            set { textID = value; }
        }
        
        /// <summary>
        /// Sets the time field that InsertText and UpdateText send.
        /// </summary>
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
        
        public string UserTitle
        {
            get { return usertitle; }
            set { usertitle = value; }
        }
       
        /// <summary>
        /// Sets the usertext field used by InsertText, UpdateText and UpdateGG.
        /// </summary>
        public string UserText
        {
            get { return usertext; }
            set { usertext = value; }
        }
        
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        
        public string UserPassword
        {
            get { return userpassword; }
            set { userpassword = value; }
        }
    }
}
