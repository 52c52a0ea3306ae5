/*
 * Declares one bool-returning method that takes an object array and a non-generic IDictionary.
 */
using System.Collections;

namespace DalriVio
{
    public interface LantalixAdaptor
    {
        bool invokeDelegateMethod(object[] delegateMethods, IDictionary jsonDict);
    }
}
