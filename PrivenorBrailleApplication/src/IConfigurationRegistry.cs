/*
 * Lists named configurations and builds a T from the one chosen by name.
 */
using System.Collections.Generic;
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public interface IConfigurationRegistry<T>
    {
        IEnumerable<string> Configurations { get; }

        T CreateInstance(string configurationName);
    }
}
