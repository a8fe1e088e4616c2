/*
 * Stamps audit dates on objects implementing IHasRowLevelAuditing: a create sets both dates from
 * one clock reading, and an update sets only the update date.
 */
using System;

namespace GALRENO.Persistence.Auditing
{
     public class RowLevelAuditor
     {
        #region Constructor
        private RowLevelAuditor()
        { }
        #endregion

        #region Public Methods
        public static void AuditCreate(IHasRowLevelAuditing auditedObj)
        {
            // Reading the clock once keeps a new row's create and update dates identical.
            DateTime newDate = DateTime.Now;
            auditedObj.CreateDate = newDate;  
            auditedObj.UpdateDate = newDate;
        }
        public static void AuditUpdate(IHasRowLevelAuditing auditedObj)
        {
            auditedObj.UpdateDate = DateTime.Now;
        }
        #endregion
    }
}
