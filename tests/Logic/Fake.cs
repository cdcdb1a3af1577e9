/*
 * Makes a Castle DynamicProxy object for an interface with no implementation behind it, so every
 * member call lands in Intercept. A test scripts answers per member name with On, or With for
 * property getters. It passes Object to the code under test and afterwards reads each call's
 * arguments with Args. Answers and recorded calls belong to one Fake; only the proxy generator is
 * shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Castle.DynamicProxy;

namespace Sysato.Tests.Logic
{
    /// <summary>
    /// A test double of an interface: answers members by name (the type's default, or a finished
    /// task, otherwise) and records every call.
    /// </summary>
    public class Fake<T> : IInterceptor where T : class
    {
        /// <summary>
        /// One generator for all fakes, so each interface's proxy type is built once and reused.
        /// </summary>
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        /// <summary>
        /// Keyed by CLR method name, so overloads share one answer and a property is answered under
        /// "get_Name".
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();
        private readonly List<Tuple<string, object[]>> calls = new List<Tuple<string, object[]>>();

        public Fake()
        {
            Object = Generator.CreateInterfaceProxyWithoutTarget<T>(this);
        }

        public T Object { get; private set; }

        public Fake<T> On(string member, Func<object[], object> answer)
        {
            // A second On for the same member replaces the first answer.
            answers[member] = answer;
            return this;
        }

        public Fake<T> With(string property, object value)
        {
            return On("get_" + property, a => value);
        }

        public object[][] Args(string member)
        {
            lock (calls)
            {
                // Copies the matching argument arrays under the lock; a member never called gives
                // an empty array.
                return calls.Where(c => c.Item1 == member).Select(c => c.Item2).ToArray();
            }
        }

        public void Intercept(IInvocation invocation)
        {
            var type = invocation.Method.ReturnType;
            lock (calls)
            {
                // The call is recorded before its answer runs, so a call whose answer throws still
                // appears in Args.
                calls.Add(Tuple.Create(invocation.Method.Name, invocation.Arguments));
            }
            Func<object[], object> answer;
            var value = answers.TryGetValue(invocation.Method.Name, out answer) ? answer(invocation.Arguments) : null;
            // A plain answer for a Task<T> member is wrapped with Task.FromResult<T>. For example,
            // a => 42 on a Task<int> member returns a finished Task<int> of 42, and a missing
            // answer becomes a finished task of null. An answer that is already a Task is returned
            // as is.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) && !(value is Task))
            {
                value = typeof(Task).GetMethod("FromResult").MakeGenericMethod(type.GetGenericArguments()).Invoke(null, new[] { value });
            }
            // When the value is still null, Task members get a finished Task, value types their
            // default (0, false, first enum value), and void or reference types null.
            invocation.ReturnValue = value ?? (type == typeof(Task) ? Task.CompletedTask
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
        }
    }
}
