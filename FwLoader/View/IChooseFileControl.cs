/*
 * View that shows a file name and raises Choosing when the user asks to pick one.
 */
using System;

namespace FwLoader.View
{
    public interface IChooseFileControl
    {
        void SetFileName(string fileName);
        
        event Action Choosing;
    }
    
}
