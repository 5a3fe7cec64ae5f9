/*
 * Declares the stored-procedure access contract and a factory that hands out an implementation of
 * it. Callers get an IDataAccess from Factory.GetDBAccess and then run one procedure per method
 * call.
 */
using System.Data;
namespace DataAccessLib
{
    //數據庫類型
    public enum AccessDBType
    {
        SqlServer
    }

    //通用的數據訪問接口，每個方法調用一個存儲過程
    public interface IDataAccess
    {
        //返回受影響的行數
        int ExcuteProc(string procName, IDataParameter[] parameters);
        //返回第一行第一列，沒有行時為null
        object ExecuteProcScalar(string procName, IDataParameter[] parameters);
        DataSet GetDataSetFromExcuteProc(string procName, string tableName, IDataParameter[] parameters);
        //返回Output參數的值，NULL時為空字符串
        string UserRoot(string procName, IDataParameter[] parameters);
    }

    public class Factory
    {
        //按數據庫類型返回IDataAccess的實例
        public static IDataAccess GetDBAccess(AccessDBType type, string connectionString)
        {
            // The type argument is ignored: every AccessDBType value yields a SqlDataAccess bound
            // to the given connection string.
            return new SqlDataAccess(connectionString);
        }
    }
}
