namespace QlmUtils
{
}
