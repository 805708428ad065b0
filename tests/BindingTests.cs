using System.Reflection;
using Xunit;

namespace Evvatra.Tests
{
    public class BindingTests
    {
        /// <summary>The binding's type registrations find a Java type's managed type by binary search, or none.</summary>
        [Fact]
        public void TypeRegistrationsLookUpManagedTypes()
        {
            var registrations = typeof(Org.Tensorflow.IOperand).Assembly.GetType("Java.Interop.__TypeRegistrations", true);
            registrations.GetMethod("RegisterPackages").Invoke(null, null);
            var lookup = registrations.GetMethod("Lookup", BindingFlags.NonPublic | BindingFlags.Static);
            string[] mappings =
            {
                "org/tensorflow/Operand:Org.Tensorflow.IOperand, TensorFlowXamarin",
                "org/tensorflow/Output:Org.Tensorflow.Output, TensorFlowXamarin",
                "org/tensorflow/Tensor:Org.Tensorflow.Tensor, TensorFlowXamarin",
            };
            Assert.Equal(typeof(Org.Tensorflow.IOperand), lookup.Invoke(null, new object[] { mappings, "org/tensorflow/Operand" }));
            Assert.Equal(typeof(Org.Tensorflow.Output), lookup.Invoke(null, new object[] { mappings, "org/tensorflow/Output" }));
            Assert.Null(lookup.Invoke(null, new object[] { mappings, "org/tensorflow/Graph" }));
            // A mapping whose managed type is not built here gives no type.
            Assert.Null(lookup.Invoke(null, new object[] { mappings, "org/tensorflow/Tensor" }));
        }
    }
}
