// Stand-in for the RSG promise library (1.x API): the promise without a value.
using System;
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
            core.Resolve(null);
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

        /// <summary>
        /// After onRejected runs, the returned promise stays rejected (marked handled), so later
        /// Then handlers are skipped; RSG's Catch resolves it instead.
        /// </summary>
        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            core.Catch(result.core, onRejected);
            return result;
        }

        public IPromise Then(Action onResolved)
        {
            return Then(() => {
                onResolved();
                return Resolved();
            });
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            core.Follow(result.core, onResolved);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            var result = new Promise<ConvertedT>();
            core.Follow(result.core, onResolved);
            return result;
        }
    }
}
