/*
 * Checks that the bank exists, that a given template id belongs to that bank, and that the rule
 * and rate lists hang together. It then saves the template, its rules and its rates in one
 * transaction and removes the stored rows the request no longer holds. A rate finds its rule
 * through the rule's id in the request, so the map from request ids to rule objects is built
 * before any id is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BankMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.BankManagement
{
    public class SaveBankMDRTemplate : SaveBankMDRTemplate<SaveBankMDRTemplateReq, SaveBankMDRTemplateRes>
    {
    }

    /// <summary>
    /// Adds or changes a bank's MDR template with its rules (MDRTemplate) and their exceptional rates (BankMDRExceptional): the request holds
    /// the whole template. Each rate names its rule by the rule's id in the request (a new rule by a distinct id of zero or below, -1, -2, ...);
    /// a rate takes its rule's channel, order and kinds and the template's terminal type. Rules left out are removed, rates left out marked deleted.
    /// Merchants copy it through FetchMerchantMDRTemplate (BankMDRTemplateId) and the bulk merchant upload.
    /// </summary>
    public class SaveBankMDRTemplate<T, R> : TransformOperationBase<T, R>
        where T : SaveBankMDRTemplateReq, new()
        where R : SaveBankMDRTemplateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var template = requestParameter.BankMDRTemplate;
            if (template == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            if (BankDBHelper.GetBank(template.BankId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidBankId);
            }
            // A positive id must name a template of this same bank; an id of zero or below is a
            // new template and nothing is read for it.
            if (template.Id > 0 && BankMDRTemplateDBHelper.GetBankMDRTemplate((int)template.Id, template.BankId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }

            var rules = requestParameter.MDRTemplate ?? new List<MDRTemplate>();
            var rates = requestParameter.BankMDRExceptional ?? new List<BankMDRExceptional>();
            // Only an existing template has stored rules and rates; for a new one both lists are
            // empty, so any positive rule or rate id is rejected below.
            var storedRuleIds = template.Id > 0 ? MDRTemplateDBHelper.GetMDRTemplatesByBankMDRTemplateId(template.Id).Select(r => r.Id).ToList() : new List<long>();
            var storedRateIds = template.Id > 0 ? BankMDRExceptionalDBHelper.GetBankMDRExceptionalByBankMDRTemplateId((int)template.Id, template.BankId).Select(e => e.Id).ToList() : new List<long>();
            // Example: rule ids {4, -1, -2} pass where 4 is stored, while {-1, -1} fails the
            // distinct count (1 against 2), which would otherwise make the dictionary below throw;
            // a rate naming -3 with no such rule fails too.
            if (rules.Any(r => r == null) || rates.Any(e => e == null)
                || rules.Select(r => r.Id).Distinct().Count() != rules.Count
                || rules.Any(r => r.Id > 0 && !storedRuleIds.Contains(r.Id))
                || rates.Any(e => e.Id > 0 && !storedRateIds.Contains(e.Id))
                || rates.Any(e => !rules.Any(r => r.Id == e.MDRTemplateId)))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // The keys are the request ids and the values the rule objects themselves, so a rate
            // naming -1 still reaches its rule after that rule's id is changed, and reads the id
            // the rule's save left on it.
            var rulesByRequestId = rules.ToDictionary(r => r.Id);

            using (var scope = new TransactionScope(TransactionScopeOption.Required))
            {
                responseParameter.Id = BankMDRTemplateDBHelper.SaveBankMDRTemplate(template);
                foreach (var rule in rules)
                {
                    rule.Id = Math.Max(rule.Id, 0);
                    rule.BankMDRTemplateId = template.Id;
                    MDRTemplateDBHelper.SaveMDRTemplate(rule);
                }
                foreach (var rate in rates)
                {
                    var rule = rulesByRequestId[rate.MDRTemplateId];
                    // A new rate gets id 0 and a fresh MDRGuid; an existing one keeps the guid its
                    // request carries.
                    if (rate.Id <= 0)
                    {
                        rate.Id = 0;
                        rate.MDRGuid = Guid.NewGuid();
                    }
                    rate.MDRTemplateId = rule.Id;
                    rate.MerchantMDRExpTemplateId = rule.Id;
                    rate.TerminalTypeId = template.TerminalTypeId;
                    rate.ChanelId = rule.ChanelId;
                    rate.RuleOrder = rule.RuleOrder;
                    rate.IsAmountRule = rule.IsAmountRule;
                    rate.IsBinRule = rule.IsBinRule;
                    rate.IsInstallment = rule.IsInstallment;
                    rate.IsMCCRule = rule.IsMCCRule;
                    rate.IsMIDRule = rule.IsMIDRule;
                    rate.IsSeasonalRule = rule.IsSeasonalRule;
                    rate.IsDeleted = false;
                    BankMDRExceptionalDBHelper.SaveBankMDRExceptional(rate);
                }
                // The id lists are read after the saves, so they hold the ids left on the rule and
                // rate objects, never the request's negative ones.
                BankMDRExceptionalDBHelper.DeleteBankMDRExceptional(template.Id, rates.Select(e => e.Id).ToArray());
                MDRTemplateDBHelper.DeleteMDRTemplates(template.Id, rules.Select(r => r.Id).ToArray());
                scope.Complete();
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
