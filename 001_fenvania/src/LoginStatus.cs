namespace fenvania
{
    /// <summary>
    /// Values of UserManager.m_loginStatus.
    /// </summary>
    public enum LoginStatus
    {
        Logout = 0,
        Login = 1
    }
}
