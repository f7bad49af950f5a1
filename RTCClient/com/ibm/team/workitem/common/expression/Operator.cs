/*
 * Two operator values; AND, numbered 0, is the default value.
 */
namespace com.ibm.team.workitem.common.expression
{
    public enum Operator
    {
        AND,

        OR
    }
}
