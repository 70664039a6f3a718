// Stand-in for the RSG promise library (1.x API): the promise without a value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public class Promise : IPromise, IPromiseCore
    {
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        internal readonly PromiseCore core;

        PromiseCore IPromiseCore.Core => core;

        public Promise()
        {
            core = new PromiseCore(this);
        }

        public Promise(Action<Action, Action<Exception>> resolver) : this()
        {
            try
            {
                resolver(Resolve, Reject);
            }
            catch (Exception ex)
            {
                Reject(ex);
            }
        }

        public void Resolve()
        {
            core.Resolve();
        }

        public void Reject(Exception ex)
        {
            core.Reject(ex, false);
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>)promises);
        }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var cores = promises.Select(PromiseCore.Of).ToList();
            var result = new Promise();
            int remaining = cores.Count;
            if (remaining == 0) result.Resolve();
            foreach (var c in cores)
            {
                c.Subscribe(() => {
                    if (result.core.state != PromiseCore.State.Pending) return;
                    if (c.state == PromiseCore.State.Rejected) c.PassOn(result.core, null);
                    else if (--remaining == 0) result.Resolve();
                });
            }
            return result;
        }

        internal static void ClearUnhandledHandlers()
        {
            UnhandledException = null;
        }

        internal static void RaiseUnhandled(object sender, Exception ex)
        {
            UnhandledException?.Invoke(sender, new ExceptionEventArgs(ex));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Then((Action)null, onRejected);
        }

        public IPromise Then(Action onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            core.Subscribe(() => {
                if (core.state == PromiseCore.State.Rejected)
                {
                    core.PassOn(result.core, onRejected);
                    return;
                }
                try
                {
                    onResolved?.Invoke();
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                result.Resolve();
            });
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            core.Subscribe(() => {
                if (core.state == PromiseCore.State.Rejected)
                {
                    core.PassOn(result.core, onRejected);
                    return;
                }
                PromiseCore inner;
                try
                {
                    inner = PromiseCore.Of(onResolved());
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                inner.Subscribe(() => {
                    if (inner.state == PromiseCore.State.Rejected) inner.PassOn(result.core, null);
                    else result.Resolve();
                });
            });
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise<ConvertedT>();
            core.Subscribe(() => {
                if (core.state == PromiseCore.State.Rejected)
                {
                    core.PassOn(result.core, onRejected);
                    return;
                }
                IPromise<ConvertedT> inner;
                try
                {
                    inner = onResolved();
                    PromiseCore.Of(inner);
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                result.Adopt(inner);
            });
            return result;
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            PromiseCore.Of(Then(onResolved, onRejected)).Terminate();
        }

        public void Done(Action onResolved)
        {
            Done(onResolved, null);
        }

        public void Done()
        {
            Done(null, null);
        }
    }
}
