/*
 * Wraps one page of items of type T with its page number, page size and total count, plus optional
 * Completed, Started and Impediments counts and a ParentId.
 */
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.General.Entity
{
    public class PaginatedList<T>
    {
        public PaginatedList()
        {
        }

        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        public int? TotalCount { get; set; }

        /// <summary>
        /// Every member is nullable, so an unset page leaves all of them null.
        /// </summary>
        public List<T>? Items { get; set; }

        public int? Completed { get; set; }

        public int? Started { get; set; }

        public int? Impediments { get; set; }

        public Guid? ParentId { get; set; }
    }
}
