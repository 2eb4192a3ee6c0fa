// Stand-in for Aspose.Words.License (Aspose.Words needs a paid licence and is not served here).
// No licence can be had, so SetLicense always refuses, as the real library does when the licence is missing.
using System;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("Aspose.Words licence '" + licenseName + "' refused: no licence is available.");
        }
    }
}
