/*
 * Supplies delivery cancel causes, either the whole list or one found by name.
 */
using System.Collections.Generic;
using Plugin.App.Models;

namespace Plugin.App.Interfaces
{
    public interface ICauseService
    {
        List<DeliveryCancelCauseDto> GetCancelCauses();

        DeliveryCancelCauseDto GetCancelCause(string name);
    }
}
