using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using System.Data.Common;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Contract for concepts. PostConcept returns an int here, while YConcepts returns a command,
    /// so YConcepts does not implement this interface.
    /// </summary>
    public interface IYConcepts
    {
        bool ConnectionReady { get; }
        /// <summary>
        /// Looks up content by concept name.
        /// </summary>
        string GetConceptContent(string ConceptName);
        HashSet<Concept> GetConcepts();
        int PostConcept(string ConceptName, string ConceptContent, DateTime ExpireTime);
        bool UpdateConcept(int Concepts_YDataID, string ConceptName, string ConceptContent, DateTime ExpireTime);
        bool DeleteConcept(int Concepts_YDataID);
    }
}
