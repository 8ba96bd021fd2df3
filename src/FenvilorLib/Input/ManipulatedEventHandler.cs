/*
 * The handler for pointer reports, which receives the sender and one frame's pointers.
 */
using System.Collections.Generic;

namespace Assets.FenvilorLib.Unity3D.Input
{
    public delegate void ManipulatedEventHandler(object sender, List<Pointer> pointers);
}
