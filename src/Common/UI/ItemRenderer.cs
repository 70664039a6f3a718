using CYVANO.Common.Components;

namespace CYVANO.Common.UI
{
    /// <summary>
    /// Base of the list rows: each is bound to one data object.
    /// </summary>
    public class ItemRenderer : BaseComponent
    {
        public object data { get; private set; }

        public virtual void SetData(object data)
        {
            this.data = data;
        }
    }
}
