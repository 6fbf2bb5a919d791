/*
 * Attribute that tags a target with a Scope value, readable afterwards through the scope property.
 */
using System;
namespace NorneRel.Data
{
    public class DataScope : Attribute
    {
        private Scope _scope;

        public DataScope(Scope accessScope)
        {
            _scope = accessScope;
        }
    
        public Scope scope 
        { 
            get { return _scope;}
        }
    }
}
