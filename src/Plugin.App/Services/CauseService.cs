/*
 * Builds the cancel causes offered for a delivery: each POS cause, leading to the comment step,
 * plus one plug-in-only entry for a missing dish. GetCancelCause looks up a POS cause by name and
 * otherwise makes a virtual one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Resto.Front.Api;

namespace Plugin.App.Services
{
    public class CauseService : ICauseService
    {
        private const string NoDishCauseName = "Нет блюда";

        private readonly IOperationService _operationService;

        public CauseService(IOperationService operationService)
        {
            _operationService = operationService;
        }

        public List<DeliveryCancelCauseDto> GetCancelCauses()
        {
            return _operationService.GetDeliveryCancelCauses()
                .Select(cause => new DeliveryCancelCauseDto
                {
                    Id = cause.Id,
                    Name = cause.Name,
                    IsVisible = true,
                    NavigateTo = OrderViewState.CauseComment
                })
                .Append(GetVirtualCause(NoDishCauseName, OrderViewState.NoDishCause))
                .ToList();
        }

        public DeliveryCancelCauseDto GetCancelCause(string name)
        {
            // The appended entries are marked IsVirtual and are skipped here. A name that matches
            // only them, or matches nothing, gives a fresh virtual cause that leads to CancelCard.
            return GetCancelCauses().FirstOrDefault(cause => !cause.IsVirtual && cause.Name == name) ??
                   GetVirtualCause(name, OrderViewState.CancelCard);
        }

        /// <summary>A cause the POS does not hold: it cancels with the POS's first cause.</summary>
        private DeliveryCancelCauseDto GetVirtualCause(string name, OrderViewState navigateTo)
        {
            return new DeliveryCancelCauseDto
            {
                Id = _operationService.GetDeliveryCancelCauses().FirstOrDefault()?.Id ?? Guid.Empty,
                Name = name,
                IsVisible = true,
                IsVirtual = true,
                NavigateTo = navigateTo
            };
        }
    }
}
