using System;
using System.Collections.Generic;

namespace Norlario.Mockingbird
{
    /// <summary>
    /// Raised through Activation.Handler after a product is validated.
    /// </summary>
    public class ActivationResultEventArgs : EventArgs
    {
        public ActivationResultEventArgs(Product Product, ActivationEnums.ResultType Result)
        {
            this.Product = Product;
            this.Result = Result;
        }

        public Product Product { get; private set; }
        public ActivationEnums.ResultType Result { get; private set; }
        /// <summary>
        /// What to do about each failure, keyed by its text, with a link where there is one.
        /// </summary>
        public Dictionary<string, Uri> Remedy { get; set; }
    }
}
