namespace DalroLio.Core.BusinessLayer.Model
{
    /// <summary>
    /// Names the user roles, with None first so that it is value 0 and the default.
    /// </summary>
    public enum UserRoles
    {
        None,
        Main,
        Guest,
        Employee,
        Reportee,
        Manager
    }
}
