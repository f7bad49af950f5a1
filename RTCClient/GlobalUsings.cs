// The files name TeamRepositoryException under several namespaces (repository, repository.client.exception,
// repository.common.exception, repository.service.rest.internalimpl): it is one type.
global using TeamRepositoryException = com.ibm.team.repository.TeamRepositoryException;
