-- Torrinia database (PostgreSQL). Column names are the DTO property names in lower case.
drop table if exists historicotrajeto, anexotarefa, reembolsodespesa, reembolso, tarefa, tarefamotivo, tipodespesa,
    tipocliente, cliente, funcionario, usuario, cargo, empresa, perfil cascade;

create table perfil (
    codperfil serial primary key,
    nomperfil varchar(60) not null,
    dthrcadperfil timestamp not null default now(),
    flagativoperfil int not null default 1
);

create table empresa (
    codempr serial primary key,
    codemprmatriz int,
    razaoempr varchar(120) not null,
    nreduzempr varchar(60) not null,
    cnpjempr varchar(20),
    logrendempr varchar(120),
    numendempr varchar(10),
    complendempr varchar(60),
    bairroendempr varchar(60),
    cidadeendempr varchar(60),
    codufempr varchar(2),
    cepempr varchar(10),
    tel1empr varchar(20),
    emailempr varchar(120),
    precopadraokm double precision not null default 0,
    qtdusers int not null default 0,
    flagativoempr int not null default 1,
    dthrcadempr timestamp not null default now(),
    -- SMTP settings (EmpresaDTO.Email)
    servidorsmtp varchar(120),
    porta int not null default 25,
    habilitassl boolean not null default false,
    usuarioautenticacao varchar(120),
    senhaautenticacao varchar(120)
);

create table cargo (
    codcargo serial primary key,
    codempr int not null references empresa,
    nomecargo varchar(60) not null,
    cargoativo int not null default 1,
    possuisupervisor int not null default 0,
    dthrcadcargo timestamp not null default now()
);

create table usuario (
    codusu serial primary key,
    codempr int not null references empresa,
    codperfil int not null references perfil,
    loginusu varchar(120) not null unique,
    senhausu varchar(60) not null,
    dtinclusaousu timestamp not null default now(),
    dthrultimaatualizacao timestamp,
    logradouroini varchar(200),
    logradourofim varchar(200),
    latitudelogini varchar(30),
    longitudelogini varchar(30),
    latitudelogfim varchar(30),
    longitudelogfim varchar(30)
);

create table funcionario (
    codfunc serial primary key,
    codempr int not null references empresa,
    codusu int references usuario on delete set null,
    codcargo int references cargo,
    codgestorfunc int not null default 0,
    nomefunc varchar(120) not null,
    cpffunc varchar(20),
    tel1func varchar(20),
    flagativofunc int not null default 1,
    dthrcadfunc timestamp not null default now()
);

create table cliente (
    codcli serial primary key,
    codempr int not null references empresa,
    codfunc int references funcionario on delete set null,
    razaocli varchar(120) not null,
    nreduzcli varchar(60),
    cgccpfcli varchar(20),
    iecli varchar(20),
    tel1cli varchar(20),
    email varchar(120),
    cep varchar(10),
    logrend varchar(120),
    numend varchar(10),
    complend varchar(60),
    bairroend varchar(60),
    cidadeend varchar(60),
    coduf varchar(2),
    latitudeend varchar(30),
    longitudeend varchar(30),
    flagativocli int not null default 1,
    dthrcadcli timestamp not null default now()
);

create table tipocliente (
    codtipocliente serial primary key,
    codempr int not null references empresa,
    nometipocliente varchar(60) not null,
    flagativotipocliente int not null default 1,
    dthrcadtipocliente timestamp not null default now()
);

create table tipodespesa (
    codtipodespesa serial primary key,
    codempr int not null references empresa,
    nomedespesa varchar(60) not null,
    flagativotipodespesa int not null default 1,
    dthrcadtipodespesa timestamp not null default now()
);

create table tarefamotivo (
    codtarefamotivo serial primary key,
    codemp int not null references empresa,
    descricao varchar(200) not null,
    ativo int not null default 1
);

-- check-in, check-out, flagfinalizadatarefa and historicotrajeto are written by the field app
create table tarefa (
    codtarefa serial primary key,
    codempr int not null references empresa,
    codfunc int not null references funcionario on delete cascade,
    codcli int not null references cliente on delete cascade,
    descricaotarefa varchar(500),
    observacoes varchar(2000),
    dthrcadtarefa timestamp not null,
    dthrcheckin timestamp,
    dthrcheckout timestamp,
    flagfinalizadatarefa int not null default 0
);

create table reembolso (
    codreembolso serial primary key,
    codempr int not null references empresa,
    codfunc int not null references funcionario on delete cascade,
    codcliente int references cliente on delete set null,
    codtarefa int references tarefa on delete set null,
    dthrcadreembolso timestamp not null default now(),
    kilometragem double precision not null default 0,
    situacao int not null default 0,
    pago boolean not null default false
);

create table reembolsodespesa (
    codreembolsodespesa serial primary key,
    codreembolso int,
    codempr int not null references empresa,
    codfunc int not null references funcionario on delete cascade,
    coddespesa int not null references tipodespesa,
    valordespesa double precision not null default 0,
    qtdkm double precision not null default 0,
    dthrcadreembolsodespesa timestamp not null default now(),
    observacao varchar(2000),
    flagautorizado int not null default 0,
    pago int not null default 0,
    logacoes text
);

-- attachments of a task (codtarefa) or of an expense (codreembolso)
create table anexotarefa (
    codanexo serial primary key,
    codtarefa int not null default 0,
    codreembolso int not null default 0,
    nomedocumento varchar(200),
    urldoc varchar(400),
    docbin bytea
);

create table historicotrajeto (
    codhistorico serial primary key,
    codempr int not null references empresa,
    codusu int not null references usuario on delete cascade,
    codfunc int not null references funcionario on delete cascade,
    dthrhistorico timestamp not null default now(),
    latitude varchar(30),
    longitude varchar(30)
);
