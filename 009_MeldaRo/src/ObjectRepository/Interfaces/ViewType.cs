/*
 * Numbers the application's eight views with explicit consecutive values from Overview = 0 to
 * Documents = 7.
 */
namespace MeldaRo.ObjectRepository.Interfaces
{
    public enum ViewType
    {
        Overview = 0,
        Hardware = 1,
        Logic = 2,
        Gateway = 3,
        Tags = 4,
        Report = 5,
        Diagnosis = 6,
        Documents = 7,
    }
}
