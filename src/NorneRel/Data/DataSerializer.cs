namespace NorneRel.Data
{
    /// <summary>
    /// Default data serializer. This serializer uses JSON as its underlying
    /// storage model. It uses JsonFx for serializing the data. 
    /// </summary>
    public class DataSerializer
    {
        private static IDataSerializer impl;

        private DataSerializer()
        {

        }

        /// <summary>
        /// Returns an instance of data serializer. 
        /// </summary>
        /// <returns>The data serializer.</returns>
        public static IDataSerializer GetSerializer()
        {
            if(impl == null)
            {
                impl = new JsonFXSerializer();
            }
            return impl;
        }

        //setter for custom data serializer
        public static void SetSerializer(IDataSerializer customImpl)
        {
            impl = customImpl;
        }
    }
}
