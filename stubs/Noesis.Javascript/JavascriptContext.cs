// 替身：Noesis.Javascript是只能在Windows上运行的V8原生封装，这里是它的一个小替身，
// 只有PageWeb调用的成员，实际工作交给NuGet包Jint完成。
using System;

namespace Noesis.Javascript
{
    /// <summary>
    /// 一个JavaScript运行环境：放入有名字的.NET对象，运行代码，取回结果
    /// </summary>
    public class JavascriptContext : IDisposable
    {
        private Jint.Engine engine = new Jint.Engine();

        public void SetParameter(string name, object value)
        {
            engine.SetValue(name, value);
        }

        /// <summary>
        /// 返回最后一条语句的值
        /// </summary>
        public object Run(string sourceCode)
        {
            return engine.Execute(sourceCode).GetCompletionValue().ToObject();
        }

        public void Dispose()
        {
            engine = null;
        }
    }
}
