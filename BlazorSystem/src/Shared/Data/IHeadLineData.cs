using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Headlines shown in sequence until their expiry time.
    /// </summary>
    public interface IHeadLineData : BlazorSystem.Shared.Service.Service
    {
        /// <summary>
        /// When All is false, the result may exclude expired headlines.
        /// </summary>
        HashSet<HeadLine> GetHeadLines(bool All);
        void DeleteHeadLine(int HeadLineID);
        /// <summary>
        /// Returns the new headline's ID.
        /// </summary>
        int PutHeadLine(string Content, int Sequence, DateTime ExpireTime);
        void ChangeHeadLine(int HeadLineID, string Content, int Sequence, DateTime ExpireTime);
    }
}
