using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Norlario.Mockingbird
{
    /// <summary>
    /// The product file Activation.xml beside the running program, and its root element.
    /// </summary>
    [XmlRoot("Activation")]
    public class ActivationXmlSerialization
    {
        private static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Activation.xml");
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ActivationXmlSerialization));

        public List<Product> Products { get; set; } = new List<Product>();

        public static ActivationXmlSerialization Deserialize()
        {
            using (var stream = File.OpenRead(FilePath))
                return (ActivationXmlSerialization)Serializer.Deserialize(stream);
        }

        /// <summary>
        /// Writes the product back in place of the one with the same Name, or adds it.
        /// </summary>
        public static void SerializeProduct(Product Product)
        {
            var activation = Deserialize();
            var index = activation.Products.FindIndex(p => p.Name == Product.Name);
            if (index < 0)
                activation.Products.Add(Product);
            else
                activation.Products[index] = Product;

            using (var stream = File.Create(FilePath))
                Serializer.Serialize(stream, activation);
        }
    }
}
