namespace renraVia.org.JMController.database
{
}
