namespace Zalsavel
{
}
