/*
 * Turns an object of type T into the key-value changes needed to bring the data center up to date.
 * ConvertToKV flattens the object under a root name. Each flattened key is then compared with the
 * stored value to decide whether a set, an unset or nothing is emitted.
 */
using System.Collections.Generic;

namespace NorneRel.Data
{
	public class DataOperations<T> where T : new()
	{
        IDataCenter dataCenter;
        ConvertToKV<T> dataFlatten;

		public DataOperations(IDataCenter dataCenter, string rootName)
		{
            this.dataCenter = dataCenter;
            this.dataFlatten = new ConvertToKV<T>(rootName);
		}

        public IOperationRequest[] GenerateOperations(T data)
		{
			List<IOperationRequest> operations = new List<IOperationRequest>();

            if(data != null)
            {
                // Values are compared as strings. A stored "10" and a new int 10 give no
                // operation, while a new 12 gives a SetOperationRequest with 12. A null value
                // yields an UnsetOperationRequest only when the store still holds something for
                // that key.
                dataFlatten.Convert(data, (string key, object value) =>
                {
                    IOperationRequest operation = null;

                    if(value != null)
                    {
                        string oldValue = dataCenter.GetValue(key);
                        if(oldValue != value.ToString())
                        {
                            operation = new SetOperationRequest(key, value);
                        }

                    }
                    else
                    {
                        string oldValue = dataCenter.GetValue(key);
                        if(oldValue != null)
                        {
                            operation = new UnsetOperationRequest(key);
                        }
                    }

                    if(operation != null)
                    {
                        operations.Add(operation);
                    }
                });
            }
            
            return operations.ToArray();
		}
	}
}
