/*
 * Generic void delegate type taking one argument of any type.
 */
using UnityEngine;

namespace DalreDex.Core.Signal {
    public delegate void MessageSignalDelegate<ARGUMENT>(ARGUMENT a_Arg);
}
