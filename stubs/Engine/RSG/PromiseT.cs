// Stand-in for the RSG promise library (1.x API): the promise of a value.
using System;

namespace RSG
{
    public class Promise<PromisedT> : IPromise<PromisedT>, IPromiseCore
    {
        internal readonly PromiseCore core;
        private PromisedT value;

        PromiseCore IPromiseCore.Core => core;

        public Promise()
        {
            core = new PromiseCore(this);
        }

        public Promise(Action<Action<PromisedT>, Action<Exception>> resolver) : this()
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

        public void Resolve(PromisedT value)
        {
            core.EnsurePending();
            this.value = value;
            core.Resolve();
        }

        public void Reject(Exception ex)
        {
            core.Reject(ex, false);
        }

        public static IPromise<PromisedT> Resolved(PromisedT value)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            var promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        // Settles this promise as the given one settles.
        internal void Adopt(IPromise<PromisedT> other)
        {
            var source = (Promise<PromisedT>)other;
            source.core.Subscribe(() => {
                if (source.core.state == PromiseCore.State.Rejected) source.core.PassOn(core, null);
                else Resolve(source.value);
            });
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<PromisedT>();
            core.Subscribe(() => {
                if (core.state == PromiseCore.State.Rejected) core.PassOn(result.core, onRejected);
                else result.Resolve(value);
            });
            return result;
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            return Then(v => Promise<ConvertedT>.Resolved(transform(v)), null);
        }

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            return Then(v => {
                onResolved(v);
                return Promise.Resolved();
            }, onRejected);
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected)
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
                    inner = PromiseCore.Of(onResolved(value));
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

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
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
                    inner = onResolved(value);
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

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            PromiseCore.Of(Then(onResolved ?? (v => { }), onRejected)).Terminate();
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done()
        {
            Done(null, null);
        }
    }
}
