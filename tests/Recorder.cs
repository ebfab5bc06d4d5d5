using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace RevitEstimate.Tests
{
    /// <summary>
    /// The add-in's part in the steel round trips: an implementation of any interface that records
    /// each call's arguments and answers with the result and out values set for that member.
    /// </summary>
    internal class Recorder<T> : RealProxy
    {
        private readonly List<Tuple<string, object[]>> m_calls = new List<Tuple<string, object[]>>();
        private readonly Dictionary<string, object[]> m_answers = new Dictionary<string, object[]>();

        public Recorder() : base(typeof(T))
        {
        }

        public T Instance => (T)GetTransparentProxy();

        /// <summary>
        /// The result of the member, then its out values in order.
        /// </summary>
        public void Answer(string member, params object[] resultAndOutValues) => m_answers[member] = resultAndOutValues;

        /// <summary>
        /// The arguments of the member's last call, out values included.
        /// </summary>
        public object[] Received(string member) => m_calls.Last(c => c.Item1 == member).Item2;

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            m_answers.TryGetValue(method.Name, out object[] answer);
            int next = 1;
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].IsOut) args[i] = answer != null && next < answer.Length ? answer[next++] : Default(parameters[i].ParameterType.GetElementType());
            }
            m_calls.Add(Tuple.Create(method.Name, args));
            object result = answer != null && answer.Length > 0 ? answer[0] : Default(method.ReturnType);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        private static object Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}
