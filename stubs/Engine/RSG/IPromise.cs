// Stand-in for the RSG promise library (1.x API): the promise interfaces.
using System;

namespace RSG
{
    /// <summary>
    /// This has far fewer members than RSG's IPromise: there is no Done or ThenAll on the promise
    /// without a value.
    /// </summary>
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);
    }

    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
        IPromise Then(Action<PromisedT> onResolved);
        IPromise Then(Func<PromisedT, IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);
        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
        void Done(Action<PromisedT> onResolved);
    }
}
