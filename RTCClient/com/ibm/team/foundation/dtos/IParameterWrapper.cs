namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// Marks the parameter classes of REST service methods: their public fields are sent as
    /// the request's parameters.
    /// </summary>
    public interface IParameterWrapper
    {
    }
}
