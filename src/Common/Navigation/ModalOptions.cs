namespace CYVANO.Common.Navigation
{
    public class ModalOptions
    {
        public bool showBackdrop;
        /// <summary>
        /// A tap on the backdrop dismisses the modal with a null result.
        /// </summary>
        public bool enableBackdropDismiss;
    }
}
