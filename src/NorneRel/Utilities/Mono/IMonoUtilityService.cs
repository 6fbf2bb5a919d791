/*
 * Contract for a disposable service whose Update takes a time delta and returns an enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace NorneRel.Utilities.Mono
{
    public interface IMonoUtilityService
    {
        IEnumerator Update(float deltaTime);
        void Dispose();
    }
}
