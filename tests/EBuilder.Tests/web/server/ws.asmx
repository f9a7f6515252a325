<%@ WebService Language="C#" Class="ServerWs" %>
// 测试用的Web服务：es.wsExecuteQuery调用它，返回字符串、整数、布尔值、object[]和DataSet
using System.Data;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class ServerWs : WebService
{
    [WebMethod]
    public string hello(string name, int n, bool b) { return name + n + b; }

    [WebMethod]
    public int add(int a, int b) { return a + b; }

    [WebMethod]
    public bool isEven(int a) { return a % 2 == 0; }

    [WebMethod]
    public object[] items() { return new object[] { "苹果", 2, true }; }

    [WebMethod]
    public DataSet fruit()
    {
        DataTable t = new DataTable("fruit");
        t.Columns.Add("name");
        t.Columns.Add("price");
        t.Rows.Add("苹果", "3.50");
        t.Rows.Add("香蕉", "2.20");
        DataSet ds = new DataSet();
        ds.Tables.Add(t);
        return ds;
    }
}
