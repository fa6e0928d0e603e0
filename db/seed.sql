-- Initial rows: the six profiles, one company with its position and the QUILOMETRAGEM expense type, and the administrator.
insert into perfil (codperfil, nomperfil) values
    (1, 'ADMINISTRADOR'), (2, 'GERENTE'), (3, 'SUPERVISOR'), (4, 'OPERADOR'), (5, 'TECNICO'), (6, 'GESTOR');
select setval('perfil_codperfil_seq', 6);

insert into empresa (codempr, razaoempr, nreduzempr, cnpjempr, cidadeendempr, codufempr, precopadraokm, qtdusers, servidorsmtp, porta)
    values (1, 'TORRINIA SERVICOS DE CAMPO LTDA', 'TORRINIA', '00000000000100', 'SAO PAULO', 'SP', 0.9, 50, '127.0.0.1', 2525);
select setval('empresa_codempr_seq', 1);

insert into cargo (codcargo, codempr, nomecargo) values (1, 1, 'ADMINISTRADOR');
select setval('cargo_codcargo_seq', 1);

insert into tipodespesa (codempr, nomedespesa) values (1, 'QUILOMETRAGEM');

insert into usuario (codusu, codempr, codperfil, loginusu, senhausu) values (1, 1, 1, 'admin@torrinia.com.br', 'admin123');
select setval('usuario_codusu_seq', 1);

insert into funcionario (codfunc, codempr, codusu, codcargo, nomefunc, cpffunc, tel1func) values (1, 1, 1, 1, 'ADMINISTRADOR', '', '');
select setval('funcionario_codfunc_seq', 1);
