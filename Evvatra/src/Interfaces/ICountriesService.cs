/*
 * Lists all Country models and returns the currently selected one.
 */
using System.Collections.Generic;
using Evvatra.Models;

namespace Evvatra.Interfaces
{
    public interface ICountriesService
    {
        IEnumerable<Country> GetAll();
        Country GetSelectedCountry();
    }
}
