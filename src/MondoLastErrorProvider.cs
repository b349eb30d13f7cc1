/*
 * Holds the message of the latest caught error for derived classes.
 */
using System;

namespace ElbeRel
{    
    [Serializable]
    public class MondoLastErrorProvider
    {
        public string LastError { get; set; }
        
    }
}
