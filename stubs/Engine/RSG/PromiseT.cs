// Stand-in for the RSG promise library (1.x API): the promise of a value.
using System;

namespace RSG
{
    public class Promise<PromisedT> : IPromise<PromisedT>, IPromiseCore
    {
        internal readonly PromiseCore core;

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
            core.Resolve(value);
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

        private PromisedT Value => (PromisedT)core.value;

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<PromisedT>();
            core.Catch(result.core, onRejected);
            return result;
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            return Then(v => {
                onResolved(v);
                return Promise.Resolved();
            });
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            var result = new Promise();
            core.Follow(result.core, () => onResolved(Value));
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            var result = new Promise<ConvertedT>();
            core.Follow(result.core, () => onResolved(Value));
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            return Then(v => Promise<ConvertedT>.Resolved(transform(v)));
        }

        // The end of a chain: a rejection that no handler saw is reported as unhandled.
        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            PromiseCore.Of(Catch(onRejected).Then(onResolved)).Terminate();
        }

        public void Done(Action<PromisedT> onResolved)
        {
            PromiseCore.Of(Then(onResolved)).Terminate();
        }
    }
}
