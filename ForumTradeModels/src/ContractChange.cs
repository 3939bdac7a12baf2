/*
 * Records one status step of a contract, keyed by ContractId with who made it and when, and
 * bundles a contract with its array of such steps.
 */
using System;

namespace ForumTrade.Models
{
    public class ContractChange
    {
        public int Id { get; set; }
        public int ContractId { get; set; }
        public DateTime Created { get; set; }
        public ContractStatusEnum Status { get; set; }
        public string ByUser { get; set; }
        public string Details { get; set; }
        public string Description { get; set; }
    }

    public class ContractDetails
    {
        public Contract Contract { get; set; }
        public ContractChange[] Changes { get; set; }
    }
}
