namespace renraVia.org.JMController.database.renravia
{
}
